// Does the host's part: builds the scene in code as level 0, then plays it from typed commands
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Game {
	public static Setup setup;
	public static PlayerController player;

	/// <summary>
	/// Made with inScene false, so the object is kept out of Engine.objects: the frame loop never
	/// runs it, and it serves only as a template for Object.Instantiate.
	/// </summary>
	static GameObject Prefab(string name) => new GameObject(name, false);

	public static void Build()
	{
		var shockwave = Prefab("Shockwave");
		shockwave.AddComponent<ShockwaveController>().speed = 2;
		shockwave.transform.localScale = new Vector3(0.2f, 0.2f, 0);
		var g = new GameObject("Player");
		player = g.AddComponent<PlayerController>();
		player.speed = 10;
		player.nice = new Sprite { name = "nice" };
		player.angry = new Sprite { name = "angry" };
		player.shockwave = shockwave;
		g.AddComponent<AudioSource>().name = "scream";
		g.AddComponent<SpriteRenderer>().sprite = player.nice;

		setup = new GameObject("Setup").AddComponent<Setup>();
		setup.spawnRateFloor = 3;
		setup.spawnRateCeiling = 7;
		// One death prefab each for Red, Blue and Green, in that order, which the tuple inside
		// Tribute reads by index.
		var deaths = new[] { "Red", "Blue", "Green" }.Select(c => Prefab(c + "Death")).ToArray();
		var haze = Prefab("Haze");
		// Builds a tribute prefab tagged with its colour; all three tributes share the same three
		// death prefabs.
		GameObject Tribute(string color)
		{
			var t = new GameObject(color + "Tribute", false) { tag = color };
			var tribute = t.AddComponent<Tribute>();
			(tribute.redDeath, tribute.blueDeath, tribute.greenDeath) = (deaths[0], deaths[1], deaths[2]);
			tribute.speed = 60;
			t.AddComponent<Rigidbody2D>().drag = 1;
			t.AddComponent<Collider2D>();
			return t;
		}
		// Circles are in the scene. Size 14 gives square bounds of extents 7, so the Red circle at
		// (-18, 3) covers x from -25 to -11 and y from -4 to 10.
		GameObject Circle(string color, float x, float y)
		{
			var c = new GameObject(color + "Circle") { tag = color };
			c.transform.position = new Vector3(x, y);
			c.AddComponent<Collider2D>().size = 14;
			var sacrificial = c.AddComponent<SacrificialController>();
			sacrificial.haze = haze;
			sacrificial.setup = setup;
			c.AddComponent<AudioSource>().name = "match";
			c.AddComponent<AudioSource>().name = "mismatch";
			return c;
		}
		(setup.redSacrifice, setup.blueSacrifice, setup.greenSacrifice) = (Tribute("Red"), Tribute("Blue"), Tribute("Green"));
		(setup.redCircle, setup.blueCircle, setup.greenCircle) = (Circle("Red", -18, 3), Circle("Blue", 0, -4), Circle("Green", 18, 3));
		setup.scoreText = new GameObject("Score").AddComponent<Text>();
		setup.failText = new GameObject("Fails").AddComponent<Text>();
		(setup.victory, setup.defeat) = (Prefab("Victory"), Prefab("Defeat"));
		// Hidden at the start, so Click ignores replay and exit until the game shows them.
		setup.replayButton = new GameObject("ReplayButton") { activeSelf = false };
		setup.exitButton = new GameObject("ExitButton") { activeSelf = false };
		setup.startButton = new GameObject("StartButton");
		setup.instructions = new GameObject("Instructions");
	}

	public static void Init()
	{
		// Level 0 is Build, so loading it, here or later through a level load, first sends
		// OnDestroy to the old scene and clears it, then builds a new one.
		Engine.levels = [Build];
		Engine.Load(0);
	}

	// A click on a hidden button does nothing
	static void Click(GameObject button, Action onClick)
	{
		if (button.activeSelf) onClick();
	}

	static void Main()
	{
		Init();
		string line;
		while (!Application.hasQuit && (line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) continue;
			// A second word sets the frame count, as in "wd 10"; no second word, or one that is
			// not a number, gives one frame.
			int frames = words.Length > 1 && int.TryParse(words[1], out var n) ? n : 1;
			switch (words[0])
			{
				// Frame clears Input.down at its end, so the key counts as pressed for the first
				// frame only.
				case "space": case "escape": Input.down.Add(words[0]); break;
				case "start": Click(setup.startButton, setup.Initialize); break;
				case "replay": Click(setup.replayButton, setup.Reset); break;
				case "exit": Click(setup.exitButton, setup.QuitGame); break;
				case "wait": break;
				default:
					// Trimming w, a, s and d leaves an empty string only for words made of those
					// letters; anything else prints help and runs no frames.
					if (words[0].Trim('w', 'a', 's', 'd') != "")
					{
						Console.WriteLine("commands: w, a, s, d or a pair, with N frames; space; escape; wait N; start; replay; exit");
						continue;
					}
					// Opposite keys cancel: "ad" gives Horizontal 0, and "wd" gives Horizontal 1
					// and Vertical 1.
					Input.axes["Horizontal"] = (words[0].Contains('d') ? 1 : 0) - (words[0].Contains('a') ? 1 : 0);
					Input.axes["Vertical"] = (words[0].Contains('w') ? 1 : 0) - (words[0].Contains('s') ? 1 : 0);
					break;
			}
			for (int i = 0; i < frames; i++) Engine.Frame(0.02f);
			// Movement lasts only for this command's frames.
			Input.axes.Clear();
			var p = player.transform.position;
			// Active objects grouped by name, with a count for repeats, as in "RedTribute x2".
			var scene = Engine.objects.Where(o => o.activeSelf).GroupBy(o => o.name).Select(o => o.Key + (o.Count() > 1 ? " x" + o.Count() : ""));
			Console.WriteLine($"t={Time.time:0.00} player ({p.x:0.0}, {p.y:0.0}) {player.GetComponent<SpriteRenderer>().sprite.name} score {setup.scoreText.text} fails {setup.failText.text} | {string.Join(", ", scene)}");
		}
	}
}
