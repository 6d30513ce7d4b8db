//The two levels, built as the game's scenes hold them; art and sounds are blank, only names
using UnityEngine;

//Builds the levels from their maps
public static class Levels {

	//Maps, the top line the highest z: . block, # wall, S the runner's start post, * a star, space a hole
	public static readonly string[][] Maps = {
		new[] { "   *  ", "   .  ", "S....#" },
		new[] { "S.*...", "    . ", "    # ", "    . ", "    * " },
	};
	//Layer of the blocks and walls (GameCtrl.ValidPlacementLayer)
	const int GridLayer = 8;

	//Registers the levels with the engine
	public static void Register () {
		Engine.Levels.Clear();
		Engine.Levels.Add(() => Build(0, 1, 1, 1));
		Engine.Levels.Add(() => Build(1, 4, 2, 0));
	}

	//Builds a level from its map
	static void Build (int index, int tier, int stars, int next) {
		string[] map = Maps[index];
		GameObject zone = Zone();
		//the camera looks down on the middle of the map; made first, so GameCtrl resets it after it moved
		float middleX = (map[0].Length - 1) / 2f, middleZ = (map.Length - 1) / 2f;
		GameObject camera = Make("Main Camera", null, middleX, 10, middleZ, 1, 1, 1);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioSource>();
		camera.AddComponent<RePositionCamera>().target = Make("CameraTarget", null, middleX + 3, 0, middleZ + 3, 1, 1, 1).transform;
		GameCtrl game = new GameObject("00_GameCtrl").AddComponent<GameCtrl>();
		game.CamCtrl = camera.AddComponent<CameraCtrl>();
		game.UnlockedTier = tier;
		game.StarsToGet = stars;
		game.NextLevelID = next;
		game.Skin = new GUISkin();
		game.ValidPlacementLayer = 1 << GridLayer;
		game.InteractionSounds = new[] { Clip("interaction-1"), Clip("interaction-2") };
		game.PlacementSound = Clip("placement");
		game.StartSound = Clip("start");
		game.ErrorSound = Clip("error");
		game.RunnerPrefab = Runner();
		game.TriggerPrefab = Changer();
		for (int row = 0; row < map.Length; row++) {
			for (int x = 0; x < map[row].Length; x++) {
				char cell = map[row][x];
				int z = map.Length - 1 - row;
				if (cell == ' ') {
					continue;
				}
				//blocks 2 high with their tops at 0, walls 3 high standing 1 above them
				GameObject block = Make(cell == '#' ? "Wall" : "Block", null, x, cell == '#' ? -0.5f : -1, z, 1, cell == '#' ? 3 : 2, 1);
				block.tag = cell == '#' ? "Wall" : "GridBlock";
				block.layer = GridLayer;
				block.AddComponent<Collider>();
				if (cell == '*') {
					GameObject.Instantiate(zone, new Vector3(x, 0.25f, z), Quaternion.identity);
				}
				if (cell == 'S') {
					game.RunnerStartPost = Make("RunnerStartPost", null, x, 0.25f, z, 1, 1, 1).transform;
					game.RunnerStartPost.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
				}
			}
		}
		GameObject helper = new GameObject("PlacementHelper");
		helper.AddComponent<Renderer>();
		PlacementHelperCtrl helperCtrl = helper.AddComponent<PlacementHelperCtrl>();
		helperCtrl.ValidColor = new Color(0, 1, 0);
		helperCtrl.InvalidColor = new Color(1, 0, 0);
		helper.SetActive(false);
		game.PlacementHelper = helper;
	}

	//The runner: a half cube that falls, runs and turns
	static GameObject Runner () {
		GameObject runner = Make("Runner", null, 0, 0, 0, 0.5f, 0.5f, 0.5f);
		runner.tag = "Runner";
		runner.AddComponent<Collider>();
		runner.AddComponent<Rigidbody>();
		RunnerCtrl ctrl = runner.AddComponent<RunnerCtrl>();
		ctrl.RunnerSpeed = 0.05f;
		ctrl.JumpForce = 30;
		ctrl.JumpDuration = 25;
		ctrl.SpeedUpTime = 0.5f;
		ctrl.RayToWallOrigin = Make("RayToWallOrigin", runner.transform, 0, 0, 0, 1, 1, 1).transform;
		ctrl.myTrail = Make("Trail", runner.transform, 0, 0, 0, 1, 1, 1);
		ctrl.DeathPrefab = Engine.Prefab(new GameObject("DeathEffect"));
		ctrl.GetStarEffect = Engine.Prefab(new GameObject("StarEffect"));
		ctrl.GoLeftSound = Clip("go-left");
		ctrl.GoRightSound = Clip("go-right");
		ctrl.JumpSound = Clip("jump");
		ctrl.SpeedSound = Clip("speed");
		ctrl.DeathSound = Clip("death");
		ctrl.GetStarSound = Clip("star");
		return Engine.Prefab(runner);
	}

	//The path changer: its trigger at the runner's height carries the face, the replace indicator and the text
	static GameObject Changer () {
		GameObject changer = new GameObject("PathChanger");
		GameObject trigger = Make("Trigger", changer.transform, 0, -0.26f, 0, 0.9f, 1.2f, 0.9f);
		trigger.AddComponent<Collider>().isTrigger = true;
		trigger.AddComponent<Renderer>();
		ReplaceDetecter replace = trigger.AddComponent<ReplaceDetecter>();
		replace.myR = Make("ReplaceIndicator", trigger.transform, 0, -0.26f, 0, 1, 1, 1).AddComponent<Renderer>();
		replace.myR.enabled = false;
		replace.ReplaceMat = new Material();
		replace.ReplaceColor = new Color(1, 1, 0);
		TriggerVisualUpdater face = trigger.AddComponent<TriggerVisualUpdater>();
		face.GoLeft = new Texture { name = "left" };
		face.GoRight = new Texture { name = "right" };
		face.Jump = new Texture { name = "jump" };
		face.Speed = new Texture { name = "speed" };
		face.myText = Make("Text", trigger.transform, 0, -0.26f, 0, 1, 1, 1).AddComponent<TextMesh>();
		return Engine.Prefab(changer);
	}

	//The target zone, clickable, with its star
	static GameObject Zone () {
		GameObject zone = Make("TargetZone", null, 0, 0, 0, 0.9f, 1.5f, 0.9f);
		zone.tag = "TargetZone";
		zone.AddComponent<Collider>().isTrigger = true;
		zone.AddComponent<StarRespawner>().myPrefab = zone;
		GameObject star = Make("Star", zone.transform, 0, 0, 0, 0.5f, 0.5f, 0.5f);
		star.AddComponent<Collider>().isTrigger = true;
		star.AddComponent<RotateTenderly>();
		return Engine.Prefab(zone);
	}

	//An object at a place with a size
	static GameObject Make (string name, Transform parent, float x, float y, float z, float width, float height, float depth) {
		GameObject made = new GameObject(name);
		made.transform.position = new Vector3(x, y, z);
		made.transform.localScale = new Vector3(width, height, depth);
		made.transform.parent = parent;
		return made;
	}

	//A sound, by name
	static AudioClip Clip (string name) => new AudioClip { name = name };
}
