//The start: does the engine host's part, reads typed commands and prints the screen as text
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

//Plays the game from typed commands
public static class Host {

	//Starts level 0 and runs each line typed until input ends
	static void Main () {
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start(0);
		Console.WriteLine(Show());
		for (string line = Console.ReadLine(); line != null; line = Console.ReadLine()) {
			Console.WriteLine(Run(line) ?? Show());
		}
	}

	//Registers the levels and runs the first frame of one
	public static void Start (int level) {
		Levels.Register();
		Input.axes.Clear();
		Input.mouseHeld = false;
		Screen.showCursor = true;
		Engine.Load(level);
		Engine.Step();
	}

	//Runs one command; says so when it can't, else null
	public static string Run (string line) {
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string command = words.FirstOrDefault() ?? "";
		string label = line.Trim().Substring(command.Length).Trim();
		float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : float.NaN).ToArray();
		bool pair = numbers.Length == 2 && !numbers.Any(float.IsNaN);
		if (command == "press") {
			(Rect rect, string text, bool button) drawn = GUI.Drawn.FirstOrDefault(d => d.button && d.text == label);
			if (drawn.text == null) {
				return "no button \"" + label + "\" on the screen";
			}
			Click(new Vector3(drawn.rect.x + drawn.rect.width / 2, Screen.height - drawn.rect.y - drawn.rect.height / 2, 0));
			Engine.Step();
		} else if (pair && command == "click") {
			Click(Cell(numbers));
		} else if (pair && command == "point") {
			Point(Cell(numbers));
		} else if (pair && command == "axes") {
			Input.axes["Vertical"] = numbers[0];
			Input.axes["Horizontal"] = numbers[1];
		} else if (numbers.Length == 1 && numbers[0] >= 0 && numbers[0] % 1 == 0 && command == "wait") {
			for (int frame = 0; frame < numbers[0]; frame++) {
				Engine.Step();
			}
		} else {
			return "cannot read: " + line;
		}
		return null;
	}

	//Screen point over the middle of the grid cell X Z
	static Vector3 Cell (float[] cell) {
		Vector3 camera = Camera.main.transform.position;
		return new Vector3(Screen.width / 2 + (cell[0] - camera.x) * Camera.PixelsPerUnit, Screen.height / 2 + (cell[1] - camera.z) * Camera.PixelsPerUnit, 0);
	}

	//Points for a frame
	static void Point (Vector3 at) {
		Input.mousePosition = at;
		Engine.Step();
	}

	//Points for a frame, presses for one and releases for one
	static void Click (Vector3 at) {
		Point(at);
		Input.mouseHeld = true;
		Engine.Step();
		Input.mouseHeld = false;
		Engine.Step();
	}

	//The screen as text: the state, what OnGUI drew, the map from above, the camera and the runner
	public static string Show () {
		StringBuilder screen = new StringBuilder();
		GameCtrl game = GameObject.Find("00_GameCtrl").GetComponent<GameCtrl>();
		screen.AppendLine($"== {GameCtrl.GameState}, level {Application.loadedLevel}, stars {game.StarsGathered} of {game.StarsToGet}, cursor {(Screen.showCursor ? "shown" : "hidden")}");
		foreach ((Rect rect, string text, bool button) drawn in GUI.Drawn) {
			screen.AppendLine(drawn.button ? "[" + drawn.text + "]" : drawn.text.Replace("\n", " "));
		}
		string[] map = Levels.Maps[Application.loadedLevel];
		(int rank, string text)[,] cells = new (int, string)[map[0].Length, map.Length];
		foreach (GameObject thing in Engine.Scene.Where(g => g.activeInHierarchy)) {
			(int rank, string text) look = Look(thing);
			int x = (int)Math.Floor(thing.transform.position.x + 0.5f), z = (int)Math.Floor(thing.transform.position.z + 0.5f);
			if (x >= 0 && x < map[0].Length && z >= 0 && z < map.Length && look.rank > cells[x, z].rank) {
				cells[x, z] = look;
			}
		}
		screen.Append("z\\x");
		for (int x = 0; x < map[0].Length; x++) {
			screen.Append(x.ToString().PadLeft(2));
		}
		for (int z = map.Length - 1; z >= 0; z--) {
			screen.AppendLine().Append(z.ToString().PadLeft(3));
			for (int x = 0; x < map[0].Length; x++) {
				screen.Append(cells[x, z].text ?? "  ");
			}
		}
		screen.AppendLine().AppendLine($"camera at {Place(Camera.main.transform)}");
		GameObject runner = GameObject.FindGameObjectWithTag("Runner");
		if (runner != null) {
			screen.AppendLine($"runner at {Place(runner.transform)}");
		}
		return screen.ToString();
	}

	//What an object shows on the map; a higher rank is drawn over a lower
	static (int, string) Look (GameObject thing) {
		TextMesh text = thing.GetComponent<TextMesh>();
		PlacementHelperCtrl helper = thing.GetComponent<PlacementHelperCtrl>();
		if (thing.tag == "Runner") {
			return (5, "@" + "^>v<"[(Heading(thing.transform) + 45) / 90 % 4]);
		}
		if (helper != null && helper.renderer.enabled) {
			return (4, helper.ValidPlacement ? "++" : "xx");
		}
		if (text != null) {
			string face = (text.text + "??").Substring(0, 2);
			return (3, thing.transform.parent.GetComponent<ReplaceDetecter>().myR.enabled ? face.ToLower() : face);
		}
		if (thing.name == "Star") {
			return (2, "**");
		}
		if (thing.tag == "Wall" || thing.tag == "GridBlock") {
			return (1, thing.tag == "Wall" ? "##" : "..");
		}
		return (0, null);
	}

	//Position and heading in degrees (0 faces +z, 90 faces +x)
	static string Place (Transform thing) {
		Vector3 at = thing.position;
		return FormattableString.Invariant($"{at.x:0.00} {at.y:0.00} {at.z:0.00} heading {Heading(thing)}");
	}

	//Degrees from +z toward +x, 0 to 359
	static int Heading (Transform thing) {
		Vector3 facing = thing.forward;
		return ((int)Math.Round(Math.Atan2(facing.x, facing.z) * 180 / Math.PI) + 360) % 360;
	}
}
