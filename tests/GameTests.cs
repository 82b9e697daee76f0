/*
 * Each test opens a scene from a known save through Open and drives it only with Game.Run
 * commands. It then checks the text a command returns, objects found through Game.Find or
 * Engine.Objects, or saved values read back afterward. Expected positions and times follow from
 * the fixed 0.02 s frame.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static: the tests stay in one class, so that they run one at a time, and each
// starts from a known save and scene.
public class GameTests
{
	static string Open(string scene, int level = 0, params int[] pickups)
	{
		PlayerPrefs.DeleteAll();
		PP.SetLevel(level);
		PP.StorePickups(pickups);
		SceneManager.LoadScene(scene);
		// The wait plays the frame that loads the queued scene, wakes its objects and runs their
		// first Start and Update.
		return Game.Run("wait");
	}

	/// <summary>
	/// This is the first active Item in Engine.Objects order.
	/// </summary>
	static GameObject Pickup() => Game.Find<Item>().gameObject;

	[Fact]
	public void IntroGoesHomeOnSpaceOrClick()
	{
		Open("Intro");
		Game.Run("key Space");
		// A scene queued during a frame loads only at the start of the next frame, so it is the
		// wait, not the key, that shows Home.
		Assert.StartsWith("Home", Game.Run("wait"));
		Open("Intro");
		Game.Run("mouse 10");
		Assert.StartsWith("Home", Game.Run("wait"));
	}

	[Fact]
	public void HomeShowsTheSavedTreeCountsAndCost()
	{
		var home = Open("Home", 1, 4, 0, 3);
		Assert.Contains("Tree=tree1 | Held0 4 | Held1 0 | Held2 3 | Upgrade=upgrade", home);
		Assert.Contains("Cost0 4 / 4 | Cost1 0 / 0 | Cost2 3 / 3", home);
	}

	[Fact]
	public void UpgradeSpendsEachLevelsCostUpToComingSoonAndRefusesWhenShort()
	{
		Open("Home", 0, 11, 6, 7);
		// From 11, 6 and 7 at level 0, the first upgrade leaves 9, 4 and 7, so it costs 2, 2 and
		// 0. The third upgrade takes what is left down to 0, 0 and 0 and shows the top tree.
		Assert.Contains("Tree=tree1 | Held0 9 | Held1 4 | Held2 7 | Upgrade=upgrade", Game.Run("click Upgrade"));
		Assert.Contains("Cost0 5 / 5 | Cost1 4 / 4 | Cost2 4 / 4", Game.Run("click Upgrade"));
		var top = Game.Run("click Upgrade");
		Assert.Contains("Tree=tree3 | Held0 0 | Held1 0 | Held2 0 | Upgrade=coming-soon", top);
		Assert.DoesNotContain("Cost", top);

		// With 2, 1 and 5, the second count falls short of the 2 the first upgrade needs, so a
		// click changes neither the level nor the counts.
		Assert.Contains("Upgrade=collect-more", Open("Home", 0, 2, 1, 5));
		Game.Run("click Upgrade");
		Assert.Equal((0, 2, 1), (PP.GetLevel(), PP.GetPickup(0), PP.GetPickup(1)));
	}

	[Fact]
	public void HomeButtonsPlayCreditsAndReset()
	{
		Open("Home", 1, 1, 1, 1);
		// Five frames with no input keep the scene at Home.
		Assert.StartsWith("Home", Game.Run("wait 5"));
		Assert.StartsWith("World1", Game.Run("click Play"));
		Open("Home", 1, 1, 1, 1);
		Assert.StartsWith("Intro", Game.Run("click Credits"));
		Open("Home", 1, 1, 1, 1);
		Game.Run("click Reset");
		Assert.Equal((0, 0), (PP.GetLevel(), PP.GetPickup(0)));
	}

	[Fact]
	public void LevelHasBoundedGroundTheFixedAreasAndBackgrounds()
	{
		Open("World1");
		var ground = Game.Run("level").Split('\n')[0]["ground ".Length..];
		Assert.Equal(1000, ground.Length);
		// Every column is 1 to 7 tiles high, and a column that differs from its left neighbour
		// must equal its right one, so each new height lasts at least two columns.
		Assert.All(ground, h => Assert.InRange(h, '1', '7'));
		for (var i = 1; i < ground.Length - 1; i++)
			if (ground[i] != ground[i - 1])
				Assert.Equal(ground[i], ground[i + 1]);

		var areas = Game.Find<LevelBuilder>().transform.Cast<Transform>().ToList();
		// Ten areas in a fixed order of Safe and Danger, 30.72 apart from x 0.
		Assert.Equal("SDDSDSDDSD", string.Concat(areas.Select(a => a.gameObject.name[0])));
		for (var i = 0; i < areas.Count; i++)
			Assert.Equal(30.72f * i, areas[i].position.x, 3);
		foreach (var safe in areas.Where(a => a.gameObject.name == "Safe"))
			Assert.Single(safe.Cast<Transform>(), item => item.gameObject.activeSelf);

		var backgrounds = Game.Find<BackgroundGenerator>().transform.Cast<Transform>().ToList();
		Assert.Equal(34, backgrounds.Count);
		Assert.Equal(61.44f * 33, backgrounds[33].position.x, 3);
	}

	[Fact]
	public void BirdWalksTurnsAndFliesButNotFromTheLeftHalf()
	{
		Open("World1");
		var bird = Game.Find<BirdController>().transform;
		// Ten frames move the bird from x 2 to 3, 0.1 a frame, which is its speed 5 times the 0.02
		// s frame. Five frames left bring it back to 2.5 and flip its scale.
		Game.Run("key RightArrow 10");
		Assert.Equal(3, bird.position.x, 3);
		Assert.Equal(1, bird.localScale.x);
		Game.Run("key LeftArrow 5");
		Assert.Equal(2.5, bird.position.x, 3);
		Assert.Equal(-1, bird.localScale.x);
		// The screen is 800 wide, so x 100 lies in the left half and gives no lift, while x 700
		// gives velocity (0, 5).
		Assert.Contains("velocity (0, 0) |", Game.Run("mouse 100 3"));
		Assert.Contains("velocity (0, 5) fly", Game.Run("mouse 700"));
		Assert.Contains("velocity (0, 5) fly", Game.Run("key Space"));
		Assert.StartsWith("jump", bird.GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void TouchingAPickupCountsItAndRemovesItsHolder()
	{
		Open("World1");
		var item = Pickup();
		var holder = item.transform.parent.gameObject;
		Assert.Contains($"Count{item.name[^1]} 1", Game.Run("touch " + item.name));
		// A destroyed object compares equal to null, so this checks that the holder was removed.
		Assert.True(holder == null);
	}

	[Fact]
	public void EnemiesPatrolTurnAttackAndEndTheRun()
	{
		Open("World1");
		var enemy = Game.Find<GroundEnemy>().transform;
		var (x, facing) = (enemy.position.x, enemy.localScale.x);
		// 160 frames are 3.2 s, enough here for the enemy to move and turn round.
		Game.Run("wait 160");
		Assert.NotEqual(x, enemy.position.x);
		Assert.Equal(-facing, enemy.localScale.x);

		// LineOfSight has no Rigidbody2D, so the contact also reaches the enemy above it.
		Game.Run("touch LineOfSight");
		Assert.Contains(Engine.Objects, g => g.name == "DeathZone" && g.activeInHierarchy);
		Assert.StartsWith("attack", enemy.GetComponent<AudioSource>().clip.name);
		var gap = enemy.position.x - 2;
		Game.Run("wait");
		// After one frame, the enemy's distance to x 2, the bird's start, is 90 % of what it was.
		Assert.Equal(gap * 0.9f, enemy.position.x - 2, 3);
		Assert.Contains("GameOver=game-over | [HomeButton] | [Restart]", Game.Run("touch DeathZone"));
		Assert.Null(Game.Find<BirdController>());

		Assert.Contains("Bird (2, 4)", Game.Run("click Restart"));
		Game.Run("touch LineOfSight");
		Game.Run("touch DeathZone");
		Assert.StartsWith("Home", Game.Run("click HomeButton"));
	}

	[Fact]
	public void EndOfLevelAddsTheRunsPickupsToTheSavedTotals()
	{
		Open("World1", 0, 1, 1, 1);
		var type = Pickup().name[^1] - '0';
		Game.Run("touch Item" + type);
		Game.Run("touch End");
		// The touched type goes from the saved 1 to 2, and the next type stays at 1.
		Assert.Contains($"Held{type} 2", Game.Run("wait"));
		Assert.Equal((2, 1), (PP.GetPickup(type), PP.GetPickup((type + 1) % 3)));
	}

	[Fact]
	public void MusicPlaysItsStartClipThenItsLoop()
	{
		Open("World1");
		var music = Game.Find<MusicPlayer>().GetComponent<AudioSource>();
		// 95 frames are 1.9 s, still inside the 2 s start clip, and 10 more reach 2.1 s, past it.
		Game.Run("wait 95");
		Assert.Equal(("music-start", true), (music.clip.name, music.loop));
		Game.Run("wait 10");
		Assert.Equal("music-loop", music.clip.name);
	}
}
