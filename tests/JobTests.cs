/*
 * Each test starts a level through Host, sends typed commands such as "press", "click", "point",
 * "axes" and "wait", and then checks the state, the GUI, the last sound and the scene objects.
 * WaitFor moves time forward one frame at a time. Tests that need all four changers switch to
 * level 1 first. xUnit makes a new instance for each test, so the constructor resets the game to
 * level 0 before every test.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

//One test a job of shared/JOBS.md, played on play/'s levels with its commands, then the rules the jobs rest on;
//GameCtrl.GameState and Time are static, so the tests of this one class run one at a time
public class JobTests {

	//Starts play/'s level 0
	public JobTests () {
		Host.Start(0);
	}

	//Runs commands as typed; each must be read
	static void Play (params string[] lines) {
		foreach (string line in lines) {
			// A non-null result fails the test at the first command that was not read, so the
			// later commands never run.
			Assert.Null(Host.Run(line));
		}
	}

	//Lets frames pass until the condition holds, at most 600
	static void WaitFor (Func<bool> condition) {
		// The condition is checked before each frame, so a condition that already holds costs no
		// frame. Once 600 frames have passed, the assert below fails instead of passing silently.
		for (int frame = 0; frame < 600 && !condition(); frame++) {
			Play("wait 1");
		}
		Assert.True(condition());
	}

	//What the screen shows and the player hears
	static GameCtrl.GameStates State => GameCtrl.GameState;
	/// <summary>
	/// Buttons are put in brackets, so a button such as "[PLAY!]" can be told apart from a label
	/// with the same text.
	/// </summary>
	static string[] Drawn => GUI.Drawn.Select(d => d.button ? "[" + d.text + "]" : d.text).ToArray();
	static string Sound => Camera.main.audio.clip.name;
	static GameCtrl Game => GameObject.Find("00_GameCtrl").GetComponent<GameCtrl>();
	/// <summary>
	/// The ?. operator yields null when no object is tagged Runner, which the death test relies on.
	/// </summary>
	static Transform Runner => GameObject.FindGameObjectWithTag("Runner")?.transform;
	/// <summary>
	/// Only active objects named "Star" are counted, so a gathered star leaves the count: level 1
	/// shows 2 stars, then 1 after a gather.
	/// </summary>
	static int Stars => Engine.Scene.Count(star => star.name == "Star" && star.activeInHierarchy);

	[Fact]
	public void StartScreenHoldsTheCameraAndMakesTheRunner () {
		// The position is taken before the axes input, so any camera movement on the start screen
		// would show up.
		Vector3 camera = Camera.main.transform.position;
		Play("axes 1 1", "wait 5");
		Assert.Equal(camera, Camera.main.transform.position);
		Assert.Equal(GameCtrl.GameStates.Start, State);
		Assert.StartsWith("Welcome", Drawn[0]);
		Assert.Equal("[OK lets play!]", Drawn[1]);
		Play("press OK lets play!");
		Assert.Equal(new Vector3(0, 0.25f, 0), Runner.position);
		Assert.StartsWith("interaction", Sound);
		Assert.Equal(GameCtrl.GameStates.Editing, State);
	}

	[Fact]
	public void EditingShowsOnlyTheUnlockedChangers () {
		Play("press OK lets play!");
		// Level 0 unlocks only GoLeft, and level 1 unlocks all four. PLAY! and Reset follow the
		// changers in both lists.
		Assert.Equal(new[] { "[GoLeft]", "[PLAY!]", "[Reset]" }, Drawn);
		Host.Start(1);
		Play("press OK lets play!");
		Assert.Equal(new[] { "[GoLeft]", "[GoRight]", "[Jump]", "[Speed]", "[PLAY!]", "[Reset]" }, Drawn);
	}

	[Fact]
	public void ChoosingAChangerStartsPlacingIt () {
		Host.Start(1);
		Play("press OK lets play!", "press Jump");
		Assert.Equal(GameCtrl.GameStates.PlacingTrigger, State);
		Assert.StartsWith("Select a place", Drawn.Single());
		Assert.False(Screen.showCursor);
		Assert.NotNull(GameObject.Find("PlacementHelper"));
		Assert.Equal(GameCtrl.GridTypes.Jump, Game.currentGridType);
	}

	[Fact]
	public void HelperSitsOnBlocksAndWallsAndWarnsElsewhere () {
		Play("press OK lets play!", "press GoLeft", "point 2 0");
		PlacementHelperCtrl helper = GameObject.Find("PlacementHelper").GetComponent<PlacementHelperCtrl>();
		Assert.True(helper.ValidPlacement && helper.renderer.enabled);
		// The helper's height depends on the cell: 0.51 over (2,0) and 1.01 over (5,0).
		Assert.Equal(new Vector3(2, 0.51f, 0), helper.transform.position);
		Assert.Equal(helper.ValidColor, helper.renderer.material.color);
		Play("point 5 0");
		Assert.Equal(new Vector3(5, 1.01f, 0), helper.transform.position);
		Play("point 3 2");
		Assert.False(helper.ValidPlacement);
		Assert.Equal(new Vector3(3, 1, 2), helper.transform.position);
		Assert.Equal(helper.InvalidColor, helper.renderer.material.color);
		Play("point 0 2");
		// Cell (0,2) is neither a block nor a wall, so the helper is hidden as well as invalid.
		Assert.False(helper.ValidPlacement || helper.renderer.enabled);
	}

	[Fact]
	public void ClickPlacesTheChosenChangerOrFailsOffTheGrid () {
		Play("press OK lets play!", "press GoLeft", "click 3 0");
		Assert.Equal(new Vector3(3, 0.51f, 0), GameObject.FindGameObjectWithTag("GoLeft").transform.position);
		Assert.Equal("LEFT", GameObject.Find("Text").GetComponent<TextMesh>().text);
		Assert.Equal("left", GameObject.Find("Trigger").GetComponent<Renderer>().material.GetTexture("_MainTex").name);
		Assert.Equal("placement", Sound);
		Assert.True(Screen.showCursor);
		Assert.Null(GameObject.Find("PlacementHelper"));
		Assert.Equal(GameCtrl.GameStates.Editing, State);
		// Cell (3,-3) is off the grid, so the click adds no second GoLeft, plays "error" and
		// returns to Editing.
		Play("press GoLeft", "click 3 -3");
		Assert.Single(GameObject.FindGameObjectsWithTag("GoLeft"));
		Assert.Equal("error", Sound);
		Assert.Equal(GameCtrl.GameStates.Editing, State);
	}

	[Fact]
	public void ClickOnAStarOrAPlacedChangerIsNoValidPlace () {
		Play("press OK lets play!", "press GoLeft", "click 2 0", "press GoLeft", "click 3 2");
		Assert.Single(GameObject.FindGameObjectsWithTag("GoLeft"));
		Assert.StartsWith("interaction", Sound);
		// This click lands on the changer already placed at (2,0). As the next test shows, that
		// click picks the changer up, so no GoLeft is left in the scene.
		Play("press GoLeft", "click 2 0");
		Assert.Empty(GameObject.FindGameObjectsWithTag("GoLeft"));
		Assert.StartsWith("interaction", Sound);
	}

	[Fact]
	public void PointingAtAPlacedChangerShowsItsIndicatorAndClickingMovesIt () {
		Play("press OK lets play!", "press GoLeft", "click 2 0", "point 1 0");
		Renderer indicator = GameObject.Find("ReplaceIndicator").GetComponent<Renderer>();
		Assert.False(indicator.enabled);
		Play("point 2 0");
		Assert.True(indicator.enabled);
		Play("click 2 0");
		Assert.Null(GameObject.FindGameObjectWithTag("GoLeft"));
		Assert.Equal(GameCtrl.GameStates.PlacingTrigger, State);
		// The changer that was picked up is put down again at the newly clicked cell.
		Play("click 3 0");
		Assert.Equal(3, GameObject.FindGameObjectWithTag("GoLeft").transform.position.x);
	}

	[Fact]
	public void ChangersSteerTheRunner () {
		Play("press OK lets play!", "press GoLeft", "click 3 0", "press PLAY!");
		Assert.Equal("start", Sound);
		WaitFor(() => Sound == "go-left");
		Assert.Equal(new Vector3(3, 0.51f, 0), Runner.position);
		// After the GoLeft at (3,0), the runner faces +z, checked to three decimals.
		Assert.Equal(1, Runner.forward.z, 3);
		Host.Start(1);
		// On level 1, Speed goes at (1,4), GoRight at (4,4) and Jump at (4,3), in the order the
		// runner meets them.
		Play("press OK lets play!", "press Speed", "click 1 4", "press GoRight", "click 4 4", "press Jump", "click 4 3", "press PLAY!");
		WaitFor(() => Sound == "speed");
		RunnerCtrl runner = Runner.GetComponent<RunnerCtrl>();
		float spedUp = Time.time;
		Assert.Equal(0.1f, runner.RunnerSpeed, 4);
		WaitFor(() => runner.RunnerSpeed < 0.1f);
		// The time from the speed sound until the speed drops matches SpeedUpTime to one decimal.
		// The speed goes from 0.1 back to 0.05.
		Assert.Equal(runner.SpeedUpTime, Time.time - spedUp, 1);
		Assert.Equal(0.05f, runner.RunnerSpeed, 4);
		WaitFor(() => Sound == "go-right");
		Assert.Equal(new Vector3(4, 0.51f, 4), Runner.position);
		// GoRight turns the runner to face -z.
		Assert.Equal(-1, Runner.forward.z, 3);
		WaitFor(() => Sound == "jump");
		WaitFor(() => !runner.Jumping);
		//JumpDuration ends the jump while the runner is still in the air
		Assert.True(Runner.position.y > 1.5f);
		Assert.Equal(GameCtrl.GameStates.Running, State);
		//a second Speed while sped up multiplies no more, so the old speed still comes back
		Host.Start(1);
		Play("press OK lets play!", "press Speed", "click 1 4", "press Speed", "click 3 4", "press PLAY!");
		// Requiring one gathered star means the wait only ends on a speed sound heard after that
		// star, which here is the Speed at (3,4).
		WaitFor(() => Game.StarsGathered == 1 && Sound == "speed");
		// Host.Start(1) made a new runner, so its controller is fetched again.
		runner = Runner.GetComponent<RunnerCtrl>();
		Assert.Equal(0.1f, runner.RunnerSpeed, 4);
		WaitFor(() => runner.RunnerSpeed < 0.1f);
		Assert.Equal(0.05f, runner.RunnerSpeed, 4);
	}

	[Fact]
	public void GatheringTheStarsWinsAndContinues () {
		Play("press OK lets play!", "press GoLeft", "click 3 0", "press PLAY!");
		WaitFor(() => State == GameCtrl.GameStates.Won);
		Assert.Equal(1, Game.StarsGathered);
		// GameObject.Find only returns active objects, so a null here means the gathered star is
		// no longer active.
		Assert.Null(GameObject.Find("Star"));
		Assert.NotNull(GameObject.Find("StarEffect"));
		Assert.Equal("star", Sound);
		Assert.StartsWith("WELL DONE!", Drawn[0]);
		Play("press OK lets continue!");
		// Continuing after the win loads the next level, so level 0 leads to level 1.
		Assert.Equal(1, Application.loadedLevel);
		Assert.Equal(GameCtrl.GameStates.Start, State);
	}

	[Fact]
	public void WallKillsTheRunnerAndRetryKeepsTheChangers () {
		// A GoLeft at (3,1) sends the runner into a wall.
		Play("press OK lets play!", "press GoLeft", "click 3 1", "press PLAY!");
		WaitFor(() => State == GameCtrl.GameStates.Gameover);
		// Unity destroys objects at the end of the frame, so one more frame passes before the
		// runner is expected to be gone.
		Play("wait 1");
		Assert.Null(Runner);
		Assert.NotNull(GameObject.Find("DeathEffect"));
		// The trail is detached from the runner, so it stays in the scene after the runner is
		// destroyed.
		Assert.Null(GameObject.Find("Trail").transform.parent);
		Assert.Equal("death", Sound);
		Assert.StartsWith("GAME OVER!", Drawn[0]);
		Play("press OK lets try again!");
		Assert.Equal(new Vector3(0, 0.25f, 0), Runner.position);
		Assert.Equal(GameCtrl.GameStates.Editing, State);
		Assert.NotNull(GameObject.FindGameObjectWithTag("GoLeft"));
	}

	[Fact]
	public void StarsComeBackAfterEachRetry () {
		Host.Start(1);
		Play("press OK lets play!");
		// The loop runs twice to show that a second retry restores the stars just as the first one
		// does.
		for (int retry = 0; retry < 2; retry++) {
			Play("press PLAY!");
			WaitFor(() => Game.StarsGathered == 1 && Stars == 1);
			WaitFor(() => State == GameCtrl.GameStates.Gameover);
			// By the time the game is over, the detached trail has dropped below y = -15.
			Assert.True(GameObject.Find("Trail").transform.position.y < -15);
			Play("press OK lets try again!");
			Assert.Equal(2, Stars);
			Assert.Equal(0, Game.StarsGathered);
		}
	}

	[Fact]
	public void AbortRestartsAtOnce () {
		// Aborting works even with no changers placed.
		Play("press OK lets play!", "press PLAY!", "wait 10", "press Abort!");
		Assert.NotNull(GameObject.Find("DeathEffect"));
		Assert.Equal("error", Sound);
		Assert.Equal(GameCtrl.GameStates.Editing, State);
		// The first drawn item is a changer button again, so the editing GUI is back.
		Assert.Equal("[GoLeft]", Drawn[0]);
		Assert.Equal(new Vector3(0, 0.25f, 0), Runner.position);
	}

	[Fact]
	public void ResetReloadsTheLevel () {
		Play("press OK lets play!", "press GoLeft", "click 3 0", "press Reset");
		Assert.Null(GameObject.FindGameObjectWithTag("GoLeft"));
		Assert.Equal(GameCtrl.GameStates.Start, State);
		Assert.StartsWith("Welcome", Drawn[0]);
	}

	[Fact]
	public void AxesMoveAndTurnTheCameraUntilItIsReset () {
		Play("press OK lets play!", "axes 1 1", "wait 10");
		Transform camera = Camera.main.transform;
		Vector3 target = GameObject.Find("CameraTarget").transform.position;
		// Holding axes 1 1 for 10 frames moves the camera to 3 units behind the target on x and z,
		// at height 11, and turns it by 18 degrees, as the sine of its forward x shows.
		Assert.Equal(target.x - 3, camera.position.x);
		Assert.Equal(target.z - 3, camera.position.z);
		Assert.Equal(11, camera.position.y, 3);
		Assert.Equal(Math.Sin(18 * Math.PI / 180), camera.forward.x, 3);
		Play("axes 0 0", "press PLAY!", "press Abort!");
		// Aborting puts the camera back at height 10, facing +z.
		Assert.Equal(10, camera.position.y);
		Assert.Equal(1, camera.forward.z, 4);
	}

	[Fact]
	public void StarSpinsAndAClickRespawnsItsZone () {
		Transform star = GameObject.Find("Star").transform;
		// The spin is the angle of the star's up vector around z, in degrees. 50 frames give 40
		// degrees, which is 0.8 per frame.
		Func<double> spin = () => Math.Atan2(-(star.rotation * Vector3.up).x, (star.rotation * Vector3.up).y) * 180 / Math.PI;
		double before = spin();
		Play("wait 50");
		Assert.Equal(40, spin() - before, 1);
		GameObject zone = GameObject.FindGameObjectWithTag("TargetZone");
		// On the start screen, clicking the star's cell replaces the target zone and its star with
		// new objects at the same place.
		Play("click 3 2");
		GameObject fresh = GameObject.FindGameObjectWithTag("TargetZone");
		Assert.NotSame(zone, fresh);
		Assert.Equal(zone.transform.position, fresh.transform.position);
		Assert.NotSame(star, GameObject.Find("Star").transform);
	}

	[Fact]
	public void EverySoundPlaysOnTheCamerasAudioSource () {
		// Console output is captured to record each sound. The finally block restores the console
		// even if the wait fails.
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			Play("press OK lets play!", "press GoLeft", "click 3 -3", "press GoLeft", "click 3 0", "press PLAY!");
			WaitFor(() => State == GameCtrl.GameStates.Won);
		} finally {
			Console.SetOut(console);
		}
		// Each line starting with "sound: " loses that 7-character prefix and any trailing 1 or 2,
		// so numbered variants fold together. For example, "interaction-1" and "interaction-2"
		// both become "interaction-".
		string[] sounds = output.ToString().Split('\n').Where(line => line.StartsWith("sound: ")).Select(line => line.Substring(7).Trim().TrimEnd('1', '2')).ToArray();
		// The expected sounds, in order: the two presses give interaction, the click at (3,-3)
		// gives error, the next press gives interaction, the click at (3,0) gives placement, then
		// come start, go-left and the star.
		Assert.Equal(new[] { "interaction-", "interaction-", "error", "interaction-", "placement", "start", "go-left", "star" }, sounds);
	}
}
