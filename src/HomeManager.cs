/*
 * Runs the Home screen. It reads the saved level and pickup counts, shows the matching tree sprite
 * and counts, and decides whether an upgrade is affordable. World1 starts loading in the
 * background at Start and only activates when Play is pressed. Upgrading spends the required
 * pickups, raises the saved level and rebuilds the screen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeManager : MonoBehaviour
{
    /// <summary>
    /// The row is the current level and the column the pickup type, so at level 1 an upgrade costs
    /// 4, 0 and 3. Level 3 has no row and is never used to index this table.
    /// </summary>
    readonly int[,] RequiredForUpgrade = new int[,]
    {
        { 2, 2, 0 },
        { 4, 0, 3 },
        { 5, 4, 4 }
    };

	public Image Tree;
	public Button PlayButton;
	public Button UpgradeButton;
	public Text[] PickupCounts;
	public Text[] PickupCountsTop;
	public ParticleSystem UpgradeEffect;
	public Sprite[] TreeImages;
	public Sprite UpgradeSprite;
	public Sprite CollectMoreSprite;
	public Sprite ComingSoonSprite;
	const int NumLevels = 3;
	const int NumPickups = 3;

	bool canUpgrade;
	AsyncOperation worldSceneLoading;

	public void Awake()
	{
		SetupScene ();
	}

	public void Start()
	{
		worldSceneLoading = SceneManager.LoadSceneAsync ("World1");
		// Holding activation lets World1 preload without replacing Home until Play sets the flag
		// back to true.
		worldSceneLoading.allowSceneActivation = false;
	}

	void SetupScene()
	{
		int level = PP.GetLevel();

		Debug.Log ($"Level: {level}");

		// TreeImages needs one sprite for each level from 0 to 3.
		Tree.sprite = TreeImages [level];
		// Listeners are cleared first because SetupScene runs again after each upgrade, and
		// handlers would otherwise pile up.
		PlayButton.onClick.RemoveAllListeners ();
		PlayButton.onClick.AddListener (() =>
		{
			worldSceneLoading.allowSceneActivation = true;
		});

		for (int i = 0; i < NumPickups; i++)
		{
			int pickup = PP.GetPickup (i);
			PickupCountsTop [i].text = $"{pickup}";
		}

		// At the last level the button shows the coming-soon sprite and its children are hidden.
		if (level == NumLevels)
		{
			canUpgrade = false;
			UpgradeButton.GetComponent<Image> ().sprite = ComingSoonSprite;
			foreach (Transform child in UpgradeButton.transform)
			{
				child.gameObject.SetActive (false);
			}
		}
		else
		{
			canUpgrade = true;

			for (int i = 0; i < NumPickups; i++)
			{
				int pickup = PP.GetPickup (i);
				int required = RequiredForUpgrade [level, i];

				// Any one pickup below its cost blocks the upgrade. For example, 5, 0, 2 at level
				// 1 fails because 2 < 3.
				if (pickup < required)
					canUpgrade = false;

				PickupCounts [i].text = $"{pickup} / {required}";
			}

			UpgradeButton.GetComponent<Image> ().sprite = canUpgrade ? UpgradeSprite : CollectMoreSprite;
		}
	}

    public void Upgrade()
    {
		// canUpgrade comes from the last SetupScene call.
		if (!canUpgrade)
			return;

        int level = PP.GetLevel ();

		for (int i = 0; i < NumPickups; i++)
        {
			int pickup = PP.GetPickup (i);
			int required = RequiredForUpgrade [level, i];

			// Each count drops by its cost, so 5, 1, 3 at level 1 become 1, 1, 0.
			PP.SetPickup (i, pickup - required);
		}

		PP.SetLevel (level + 1);
		UpgradeEffect.Play ();
		GetComponent<AudioSource> ().Play ();

		// Rebuilding refreshes the counts, the tree and the button for the new level.
		SetupScene ();
	}

	public void Credits()
	{
		SceneManager.LoadScene ("Intro");
	}
}
