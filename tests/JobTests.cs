/*
 * Runs the gameplay jobs as xUnit tests on the scene that Game.Build makes. The constructor
 * rebuilds level 0 through Game.Init and clears the axes and the quit flag, because Game, Engine
 * and Input keep their state in static fields; Time.time carries on between tests. Each test then
 * moves time forward with Run, at 0.02 seconds a frame as in the example. It finds objects by name
 * in Engine.objects and catches sounds and logs with Log, which redirects the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// One test a job of shared/JOBS.md, on the example's scene
public class JobTests {
	static Setup setup => Game.setup;

	public JobTests()
	{
		Game.Init();
		Input.axes.Clear();
		Application.hasQuit = false;
	}

	static void Run(int frames)
	{
		for (int i = 0; i < frames; i++) Engine.Frame(0.02f);
	}

	static int Count(string name) => Engine.objects.Count(o => o.name == name);
	static GameObject[] Tributes() => Engine.objects.Where(o => o.GetComponent<Tribute>() != null).ToArray();
	static GameObject Circle(string color) => Engine.objects.First(o => o.name == color + "Circle");
	/// <summary>
	/// The circle's centre lies inside its bounds, so the next frame sends the trigger enter.
	/// </summary>
	static void Into(GameObject tribute, string color) => tribute.transform.position = Circle(color).transform.position;

	// Starts a round with every tribute away from the circles
	static GameObject[] StartRound()
	{
		setup.Initialize();
		var tributes = Tributes();
		// A y of 12 lies outside every circle: Red and Green reach y 10, and Blue reaches y 3.
		foreach (var t in tributes) t.transform.position = new Vector3(0, 12);
		return tributes;
	}

	// What the stand-in prints (sounds, logs) while the action runs
	static string Log(Action action)
	{
		var log = new StringWriter();
		Console.SetOut(log);
		action();
		return log.ToString().Trim();
	}

	[Fact]
	public void MoveIsSpeedPerSecondAndClamped()
	{
		var player = Game.player;
		Input.axes["Horizontal"] = 1;
		Run(1);
		// Speed 10 for one 0.02 s frame moves 0.2.
		Assert.Equal(player.speed * 0.02f, player.transform.position.x, 4);
		Input.axes["Vertical"] = 1;
		Run(500);
		// Ten seconds at speed 10 would move 100, so both axes stop at the clamp.
		Assert.Equal(new Vector3(28, 17), player.transform.position);
		Input.axes["Horizontal"] = Input.axes["Vertical"] = -1;
		Run(1000);
		Assert.Equal(new Vector3(-28, -17), player.transform.position);
	}

	[Fact]
	public void ScreamPlaysSpawnsShockwaveAndIsAngryForASecond()
	{
		var sprite = Game.player.GetComponent<SpriteRenderer>();
		Input.down.Add("space");
		Assert.Equal("Play scream", Log(() => Run(1)));
		Assert.Equal(Game.player.transform.position, Engine.objects.Single(o => o.name == "Shockwave").transform.position);
		Assert.Equal("angry", sprite.sprite.name);
		// Counting the first frame, 49 frames is 0.98 s and the sprite is still angry; 52 frames,
		// 1.04 s, is past the second.
		Run(48);
		Assert.Equal("angry", sprite.sprite.name);
		Run(3);
		Assert.Equal("nice", sprite.sprite.name);
	}

	[Fact]
	public void ShockwaveGrowsAndIsDestroyedPastTwo()
	{
		var shockwave = Object.Instantiate(Game.player.shockwave, new Vector3(), default);
		var speed = shockwave.GetComponent<ShockwaveController>().speed;
		Run(1);
		Assert.Equal(0.2f + speed * 0.02f, shockwave.transform.localScale.y, 4);
		// At speed 2 the scale grows 0.04 a frame, so reaching 2 from 0.2 takes about 45 frames;
		// this stops just short, and two more frames pass it.
		Run((int)((2 - 0.2f) / (speed * 0.02f)) - 2);
		Assert.Equal(1, Count("Shockwave"));
		Run(2);
		Assert.Equal(0, Count("Shockwave"));
	}

	[Fact]
	public void EscapeAndExitButtonQuit()
	{
		Input.down.Add("escape");
		Run(1);
		Assert.True(Application.hasQuit);
		Application.hasQuit = false;
		Assert.Contains("Quit", Log(setup.QuitGame));
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void StartHidesMenuAndSpawnsTributesOutsideCircles()
	{
		setup.Initialize();
		Assert.False(setup.startButton.activeSelf || setup.instructions.activeSelf);
		Assert.Equal("0", setup.scoreText.text);
		Assert.Equal("0", setup.failText.text);
		var tributes = Tributes();
		// Random.Range on ints excludes its max, so a floor of 3 and a ceiling of 7 give 3 to 6
		// tributes.
		Assert.InRange(tributes.Length, setup.spawnRateFloor, setup.spawnRateCeiling - 1);
		foreach (var t in tributes)
		{
			var p = t.transform.position;
			Assert.True(Math.Abs(p.x) <= 28 && Math.Abs(p.y) <= 13);
			Assert.DoesNotContain(new[] { "Red", "Blue", "Green" }, c => Circle(c).GetComponent<Collider2D>().bounds.Contains(p));
		}
	}

	[Fact]
	public void TributesMoveByThemselves()
	{
		var tributes = StartRound();
		Run(200);
		Assert.All(tributes, t => Assert.NotEqual(new Vector3(0, 12), t.transform.position));
	}

	[Fact]
	public void SacrificeScoresOnItsColourAndFailsOnAnother()
	{
		Into(Object.Instantiate(setup.redSacrifice, new Vector3(), default), "Red");
		Assert.Equal("Play match", Log(() => Run(1)));
		Assert.Equal("1", setup.scoreText.text);
		Assert.Equal(1, Count("RedDeath"));
		Into(Object.Instantiate(setup.blueSacrifice, new Vector3(), default), "Red");
		Assert.Equal("Play mismatch", Log(() => Run(1)));
		Assert.Equal("1", setup.failText.text);
		Assert.Equal(1, Count("Haze"));
		Assert.Equal(1, Count("BlueDeath"));
		Assert.Empty(Tributes());
	}

	[Fact]
	public void RoundEndsInVictoryOnTheLastScoreAndInDefeatPastHalfFailed()
	{
		var tributes = StartRound();
		// Every tribute but the first is sacrificed on its own colour; the round is not won until
		// the last one scores.
		foreach (var t in tributes.Skip(1)) Into(t, t.tag);
		Run(1);
		Assert.Equal(0, Count("Victory"));
		Into(tributes[0], tributes[0].tag);
		Run(1);
		Assert.Equal(1, Count("Victory"));
		Assert.True(setup.replayButton.activeSelf && setup.exitButton.activeSelf);

		Game.Init();
		tributes = StartRound();
		int fails = 0;
		while (Count("Defeat") == 0)
		{
			// Wrong circle: Red goes to Blue and any other colour to Red, while fails counts the
			// tributes sent.
			Into(tributes[fails], tributes[fails++].tag == "Red" ? "Blue" : "Red");
			Run(1);
		}
		// Defeat comes on the first fail past half; with 5 tributes that is 5 / 2 + 1 = 3 fails.
		Assert.Equal(tributes.Length / 2 + 1, fails);
		Assert.True(setup.replayButton.activeSelf && setup.exitButton.activeSelf);
		foreach (var t in tributes.Skip(fails)) Into(t, t.tag);
		Run(1);
		Assert.Equal(0, Count("Victory"));

		// The last one fails, with no more than half failed
		Game.Init();
		tributes = StartRound();
		// With 5 tributes, half is 2: three score first, then two fail, and the last of them ends
		// the round in victory.
		int half = tributes.Length / 2;
		foreach (var t in tributes.Skip(half)) Into(t, t.tag);
		Run(1);
		foreach (var t in tributes.Take(half)) Into(t, t.tag == "Red" ? "Blue" : "Red");
		Run(1);
		Assert.Equal(1, Count("Victory"));
	}

	[Fact]
	public void ReplayLoadsAFreshScene()
	{
		StartRound();
		Run(1);
		Assert.Contains("Reset", Log(setup.Reset));
		Run(1);
		Assert.True(setup.startButton.activeSelf && setup.instructions.activeSelf);
		Assert.False(setup.replayButton.activeSelf);
		// The fresh scene's Text starts as an empty string.
		Assert.Equal("", setup.scoreText.text);
		Assert.Empty(Tributes());
	}
}
