/*
 * Game registers one builder per scene name in Engine.Scenes, and the engine calls a builder when
 * a queued load comes due. Each builder creates objects through Obj, adds components through Add,
 * and fills their fields by reflection through Set. Run turns one text command into held keys, a
 * mouse position, clicks, pointer events or contacts. It then advances the engine by whole frames
 * and returns the text Show builds from the active objects. Main and the tests use the same order:
 * queue a scene, run "wait" so a frame loads it, then issue commands.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

/// <summary>
/// The host's part: the scenes Intro, Home and World1 built in code, as the engine would read them from
/// scene files, and a driver that plays frames from typed commands.
/// </summary>
public static class Game
{
	/// <summary>
	/// The static constructor runs before Main or the first call to Run or Find, so every builder
	/// is in Engine.Scenes before any frame looks a scene up by name.
	/// </summary>
	static Game()
	{
		Engine.Scenes["Intro"] = () => Obj("Intro").AddComponent<Intro>();
		Engine.Scenes["Home"] = Home;
		Engine.Scenes["World1"] = World1;
	}

	public static void Main()
	{
		// LoadScene only queues Intro; the first "wait" plays the frame that builds it, wakes its
		// scripts and runs their Start and Update.
		SceneManager.LoadScene("Intro");
		Console.WriteLine(Run("wait"));
		// The loop ends when input ends, because ReadLine then gives null. An exception from one
		// command, such as a number or key name that fails to parse, is printed and the next line
		// is read.
		for (string line; (line = Console.ReadLine()) != null;)
			try { Console.WriteLine(Run(line)); } catch (Exception e) { Console.WriteLine(e.Message); }
	}

	static void Home()
	{
		var ui = Obj("Canvas");
		var managerObject = Obj("HomeManager");
		Add<AudioSource>(managerObject, ("clip", Clip("upgrade")));
		var reset = managerObject.AddComponent<ResetPrefs>();
		var manager = managerObject.AddComponent<HomeManager>();
		var tree = Obj("Tree", ui).AddComponent<Image>();
		var held = Labels("Held", ui);
		var upgrade = Button("Upgrade", ui, manager.Upgrade);
		// The Image lets Show report the upgrade button's sprite, as in Upgrade=upgrade, next to
		// its [Upgrade] entry.
		upgrade.gameObject.AddComponent<Image>();
		// Each name must be found on HomeManager by GetField, public or not. The tree sprites are
		// tree0 to tree3, and both label arrays hold three Text components.
		Set(manager, ("Tree", tree), ("PlayButton", Button("Play", ui)), ("UpgradeButton", upgrade),
			("PickupCounts", Labels("Cost", upgrade.gameObject)), ("PickupCountsTop", held),
			("UpgradeEffect", Obj("UpgradeEffect", ui).AddComponent<ParticleSystem>()),
			("TreeImages", Enumerable.Range(0, 4).Select(i => Art("tree" + i)).ToArray()), ("UpgradeSprite", Art("upgrade")),
			("CollectMoreSprite", Art("collect-more")), ("ComingSoonSprite", Art("coming-soon")));
		// Credits and Reset get their listeners here and are not handed to the manager, while Play
		// is handed over with no listener of its own.
		Button("Credits", ui, manager.Credits);
		Button("Reset", ui, reset.ResetPref);
	}

	static void World1()
	{
		// Prefabs sit under an inactive object, so that they never run.
		var prefabs = Obj("Prefabs", active: false);
		// The Safe prefab holds Item0 to Item2 at x 8, 15 and 22 (8 + 7 × i) and y 5, each tagged
		// Collectable and created inactive. Their local positions are copied along when Safe is
		// instantiated.
		var safe = Obj("Safe", prefabs);
		Add<RandomCollectable>(safe, ("Items", Enumerable.Range(0, 3).Select(i =>
		{
			var item = Solid(Obj("Item" + i, safe, 8 + 7 * i, 5, "Collectable", false));
			// Each item's type equals its index, and its one sound is the matching pickup clip.
			Add<Item>(item, ("type", i), ("sounds", new[] { Clip("pickup" + i) }));
			return item;
		}).ToArray()));
		var danger = Obj("Danger", prefabs);
		var enemy = Solid(Obj("Enemy", danger, 15, 3));
		// LineOfSight and DeathZone are child objects with their own colliders but no Rigidbody2D,
		// so Engine.Touch walks up from them to the enemy and its scripts hear the contact. The
		// death zone is tagged Death and starts inactive.
		Add<GroundEnemy>(enemy, ("coll", enemy.GetComponent<Collider2D>()), ("rb", enemy.AddComponent<Rigidbody2D>()),
			("anim", enemy.AddComponent<Animator>()), ("AS", enemy.AddComponent<AudioSource>()),
			("AttackSounds", new[] { Clip("attack0"), Clip("attack1") }), ("los", Solid(Obj("LineOfSight", enemy))),
			("deathZone", Solid(Obj("DeathZone", enemy, tag: "Death", active: false))),
			("walkSpeedMin", 1f), ("walkSpeedMax", 2f), ("jumpSpeed", 5f), ("stopDist", 1f));

		// The tilemap lives on its own Ground object, and the generator gets one tile, named
		// ground.
		Add<LevelGenerator>(Obj("LevelGenerator"), ("Tilemap", Obj("Ground").AddComponent<Tilemap>()), ("TileBase", new TileBase { name = "ground" }));
		Add<LevelBuilder>(Obj("LevelBuilder"), ("DangerousAreasPrefabs", new[] { danger }), ("SafeAreasPrefabs", new[] { safe }));
		Add<BackgroundGenerator>(Obj("Backgrounds"), ("BackgroundPrefab", Obj("Background", prefabs)));
		// End needs a collider so that "touch End" can reach it.
		Solid(Obj("End", x: 307.2f, tag: "EndLevel"));

		var ui = Obj("Canvas");
		// The bird starts at (2, 4), tagged Player. Its collider is the one side of every touch
		// command.
		var bird = Solid(Obj("Bird", x: 2, y: 4, tag: "Player"));
		var controller = bird.AddComponent<BirdController>();
		// GameOver starts inactive on the canvas, and its BirdController field points back at the
		// bird's controller.
		var gameOver = Add<GameOver>(Obj("GameOver", ui, active: false), ("BirdController", controller));
		Add<Image>(gameOver.gameObject, ("sprite", Art("game-over")));
		Button("HomeButton", gameOver.gameObject, gameOver.Home);
		Button("Restart", gameOver.gameObject, gameOver.Restart);
		// ASWings is a second AudioSource, looping the wings clip. AS is added first, so
		// GetComponent<AudioSource> on the bird returns AS.
		Set(controller, ("GameOver", gameOver.gameObject), ("FadeToBalck", Add<Image>(Obj("FadeToBlack", ui, active: false), ("sprite", Art("black"))).gameObject),
			("rb", bird.AddComponent<Rigidbody2D>()), ("anim", bird.AddComponent<Animator>()), ("speed", 5f),
			("AS", bird.AddComponent<AudioSource>()), ("ASWings", Add<AudioSource>(bird, ("clip", Clip("wings")), ("loop", true))),
			("JumpSounds", new[] { Clip("jump0"), Clip("jump1") }),
			("LeftButton", Obj("LeftButton", ui).AddComponent<ControlButton>()), ("RightButton", Obj("RightButton", ui).AddComponent<ControlButton>()));
		// Inventory starts with three zero counts, shown on labels Count0 to Count2.
		Add<Inventory>(Obj("Inventory"), ("Items", new int[3]), ("ItemsUI", Labels("Count", ui)));
		var music = Obj("Music");
		// The start clip lasts 2 s, which at 0.02 s per frame is 100 frames.
		Add<MusicPlayer>(music, ("audio", music.AddComponent<AudioSource>()), ("StartClip", Clip("music-start", 2)), ("LoopClip", Clip("music-loop", 30)));
	}

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
	{
		// Tag and activeSelf are set as plain fields, so no Awake runs from here. Objects built
		// during a load are woken once the load finishes.
		var g = new GameObject(name) { tag = tag, activeSelf = active };
		g.transform.SetParent(parent?.transform);
		// Position is set after the parent, so x and y are world coordinates, which the Transform
		// turns into an offset from the parent.
		g.transform.position = new(x, y);
		return g;
	}

	static GameObject Solid(GameObject g)
	{
		// Touch commands work on Collider2D components, and Solid is how the builders give an
		// object one.
		g.AddComponent<Collider2D>();
		return g;
	}

	// Serialized fields, private ones too, are set by name, as the scene reader does.
	static T Set<T>(T component, params (string field, object value)[] fields)
	{
		// Fields are looked up on T, the static type, so Add<Image> sets Image fields. A name
		// GetField cannot find gives null and the call throws, and so does a value of the wrong
		// type.
		foreach (var (field, value) in fields)
			typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(component, value);
		return component;
	}

	static T Add<T>(GameObject g, params (string, object)[] fields) where T : Component, new() => Set(g.AddComponent<T>(), fields);
	/// <summary>
	/// There are always three labels, named name0 to name2, with no text until a script sets one.
	/// </summary>
	static Text[] Labels(string name, GameObject parent) => Enumerable.Range(0, 3).Select(i => Obj(name + i, parent).AddComponent<Text>()).ToArray();
	static AudioClip Clip(string name, float length = 0.5f) => new() { name = name, length = length };
	static Sprite Art(string name) => new() { name = name };

	static Button Button(string name, GameObject parent, UnityAction click = null)
	{
		var button = Obj(name, parent).AddComponent<Button>();
		if (click != null)
			button.onClick.AddListener(click);
		return button;
	}

	/// <summary>
	/// The first active object in Engine.Objects order that has a T wins, and the result is null
	/// when none has one, as after the bird is destroyed.
	/// </summary>
	public static T Find<T>() where T : Component =>
		Engine.Objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);

	// Runs one command and returns what the scene shows after it.
	public static string Run(string command)
	{
		// Counts come from the third word, so "key RightArrow 10" holds the key for 10 frames and
		// "mouse 700" clicks for one frame. "wait" reads its count from the second word instead.
		var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		var frames = words.Length > 2 ? int.Parse(words[2]) : 1;
		// An empty line gives null here and falls through to the unknown-command answer.
		switch (words.FirstOrDefault())
		{
			case "key":
				Hold(Enum.Parse<KeyCode>(words[1]), frames);
				break;
			case "mouse":
				Input.mousePosition = new(float.Parse(words[1]), 0);
				Hold(KeyCode.Mouse0, frames);
				break;
			case "wait":
				Play(words.Length > 1 ? int.Parse(words[1]) : 1);
				break;
			case "level":
				return Level();
			// The second word names the object. Among active objects with that name, the one whose
			// x is nearest the bird's, or nearest 0 with no bird, is used.
			case "click" or "press" or "release" or "touch":
				var bird = Find<BirdController>()?.GetComponent<Collider2D>();
				var target = Engine.Objects.Where(g => g.name == words[1] && g.activeInHierarchy)
					.OrderBy(g => Math.Abs(g.transform.position.x - (bird?.transform.position.x ?? 0))).FirstOrDefault();
				// && binds tighter than ||, so only touch needs a live bird; the other three need
				// just the target.
				if (target == null || words[0] == "touch" && bird == null)
					return $"no active {(target == null ? words[1] : "Bird")}";
				if (words[0] == "click")
					target.GetComponent<Button>()?.onClick.Invoke();
				if (words[0] == "press")
					target.GetComponent<IPointerDownHandler>()?.OnPointerDown(new());
				if (words[0] == "release")
					target.GetComponent<IPointerUpHandler>()?.OnPointerUp(new());
				if (words[0] == "touch")
					Engine.Touch(bird, target.GetComponent<Collider2D>());
				// One frame follows every action. A scene switch the action queued loads at the
				// start of that frame, and objects it destroyed are gone by its end, before Show
				// reads them.
				Play(1);
				break;
			default:
				return $"unknown command: {command}";
		}
		return Show();
	}

	static void Play(int frames)
	{
		for (var i = 0; i < frames; i++)
			Engine.Frame();
	}

	/// <summary>
	/// Engine.Frame clears Pressed after each frame, so GetKeyDown is true only in the first held
	/// frame, while GetKey stays true for all of them.
	/// </summary>
	static void Hold(KeyCode key, int frames)
	{
		Input.Held.Add(key);
		Input.Pressed.Add(key);
		Play(frames);
		Input.Held.Remove(key);
	}

	static string Show()
	{
		var shown = new List<string> { Engine.Scene };
		// One object can add several entries, in Engine.Objects order; the upgrade button, having
		// an Image and a Button, gives Upgrade=upgrade and then [Upgrade].
		foreach (var g in Engine.Objects.Where(g => g.activeInHierarchy))
		{
			var p = g.transform.position;
			if (g.GetComponent<Text>() is { } text)
				shown.Add($"{g.name} {text.text}");
			if (g.GetComponent<Image>() is { } image)
				shown.Add($"{g.name}={image.sprite?.name}");
			if (g.GetComponent<Button>() != null)
				shown.Add($"[{g.name}]");
			if (g.GetComponent<GroundEnemy>() != null)
				shown.Add($"Enemy {p.x:0.##}");
			if (g.GetComponent<BirdController>() == null)
				continue;
			var anim = g.GetComponent<Animator>();
			var v = g.GetComponent<Rigidbody2D>().velocity;
			// Velocity parts are printed unrounded, and " move" or " fly" are added only while
			// those Animator bools are true.
			shown.Add($"Bird ({p.x:0.##}, {p.y:0.##}) facing {(g.transform.localScale.x < 0 ? "left" : "right")} velocity ({v.x}, {v.y})"
				+ (anim.GetBool("move") ? " move" : "") + (anim.GetBool("fly") ? " fly" : ""));
		}
		return string.Join(" | ", shown);
	}

	static string Level()
	{
		var tilemap = Find<Tilemap>();
		if (tilemap == null)
			return "no level in this scene";
		// For each x from 0 to 999, tiles are counted upward from y 0 to the first empty cell, up
		// to 10. Heights are joined as digits, so a full column of 10 would take two characters.
		var heights = Enumerable.Range(0, 1000).Select(x => Enumerable.Range(0, 10).TakeWhile(y => tilemap.GetTile(new(x, y, 0)) != null).Count());
		// Each child of LevelBuilder prints as its name, its x and the names of its active
		// children.
		var areas = Find<LevelBuilder>().transform.Cast<Transform>().Select(a =>
			$"{a.gameObject.name} {a.position.x:0.##}:" + string.Concat(a.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => " " + c.gameObject.name)));
		return $"ground {string.Concat(heights)}\nareas {string.Join(", ", areas)}\nbackgrounds {Find<BackgroundGenerator>().transform.Cast<Transform>().Count()}";
	}
}
