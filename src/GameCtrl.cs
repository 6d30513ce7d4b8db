using UnityEngine;

//This script controlls the levels behaviour
//Such as user input (editing phase) or
//level restart and setup.
public class GameCtrl : MonoBehaviour {
	
	//States in which the game can be
	public enum GameStates{
		Start,
		Editing,
		PlacingTrigger,
		Running,
		Won,
		Gameover,
		Restart
	}
	
	//The different path changers available to place
	public enum GridTypes{
		GoLeft,
		GoRight,
		Jump,
		Speed,
		
	};
	
	//Next level index
	public int NextLevelID = 0;
	//Tier of unlocked items
	public int UnlockedTier = 1;
	//Number of stars to get before continuing
	public int StarsToGet = 1;
	//Number of stars that have been gathered
	public int StarsGathered = 0;
	//Cameracontroller needed for resets after
	//the player has taken control over the camera
	//by moving the AO up and down and rotate
	//(see CameraCtrl.cs)
	public CameraCtrl CamCtrl;
	//Current state of the game
	public static GameStates GameState;
	//Level GUI skin (design elements)
	public GUISkin Skin;
	//Reference to the skin for other scripts
	public static GUISkin UISkin;
	//Currently selected gridtype for testing
	public GridTypes currentGridType = GridTypes.GoLeft;
	//Prefab of the path changer
	public GameObject TriggerPrefab;
	//Flag to tell if the user is placing a trigger right now
	public bool PlacingGridTrigger = false;
	//Helper to place a trigger of the correct type in the scene
	//shows if the place is valid or invalid
	public GameObject PlacementHelper;
	//Prefab of the runner
	public GameObject RunnerPrefab;
	//Position the runner should start at
	public Transform RunnerStartPost;
	//Contains the tags of the places
	//valid for placement
	public LayerMask ValidPlacementLayer;
	//Sounds used
	//all interaction sounds
	public AudioClip[] InteractionSounds;
	//Audioclip that is used when placement is done
	public AudioClip PlacementSound;
	//Audioclip when the game is started
	public AudioClip StartSound;
	//Audioclip and placement fails
	public AudioClip ErrorSound;
	
	
	// Use this for initialization
	void Start () {
	
		UISkin = Skin;
		//Start in "Start" game state
		GameState = GameStates.Start;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// GameState is static, so RunnerCtrl and ReplaceDetecter read and write it directly; only
		// one GameCtrl should drive it.
		switch(GameState){
		
			case GameStates.Start:
				//Reset Camera in start screen
				CamCtrl.ResetCam();
		
			break;
			
			case GameStates.Editing:
			
			break;
			
			case GameStates.PlacingTrigger:
				//Input used for placing 
					
				//Disable mouse cursor to allow easy targeting (draw your own cursor)
				Screen.showCursor = false;
				
					
				if(Input.GetMouseButtonDown(0)){
					//Placement point gets left clicked, check if validity of that point
					//via raycast and forward this info to a helper object that visualizes
					//the place and basic outline of the path changer type
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					RaycastHit hit;
					// This ray only hits ValidPlacementLayer, while the helper's own ray hits
					// every layer; both must agree before a trigger is placed.
					if(Physics.Raycast(ray, out hit, 100, ValidPlacementLayer)){
							// A hit on the layer with an invalid helper places nothing and plays
							// no sound, yet still leaves placement mode below.
							if(PlacementHelper.GetComponent<PlacementHelperCtrl>().ValidPlacement==true){
								//if the placemend is valid
								//place the trigger
								GameObject tempTrigger = Instantiate(TriggerPrefab, PlacementHelper.transform.position, PlacementHelper.transform.rotation) as GameObject;
								// The tag set here is what RunnerCtrl, ReplaceDetecter and
								// TriggerVisualUpdater read to choose the behaviour, so these
								// strings must match theirs exactly.
								if(currentGridType == GridTypes.GoLeft){
									tempTrigger.tag="GoLeft";
								}else if(currentGridType == GridTypes.GoRight){
									tempTrigger.tag="GoRight";
								}else if(currentGridType == GridTypes.Jump){
									tempTrigger.tag="Jump";
								}else if(currentGridType == GridTypes.Speed){
									tempTrigger.tag="Speed";
								}
								
								PlayInteractionSound(2);
							}
					}else{
						//Placement is not valid (no valid place was clicked)
						//so play the error sound
						PlayInteractionSound(3);
					}
					
					//Activate Mouse cursor again
					Screen.showCursor = true;
			    	//Hide placement helper again and set GameState back to Editing
					PlacementHelper.SetActive(false);
					// Every click ends placement mode, valid or not, which is how clicking off the
					// grid cancels.
					GameState = GameStates.Editing;
				}
			
			break;
			
			case GameStates.Running:
			break;
			
			case GameStates.Won:
			break;
			
			case GameStates.Gameover:
			break;
			
			case GameStates.Restart:
				//Restart of the level needed
				//Create instance of the runner in the correct position
				//and execute new turn of physics to move the runner
				//into the level
				
				Instantiate(RunnerPrefab, RunnerStartPost.position, RunnerStartPost.rotation);
				
				// The camera is reset after the new runner exists, so a camera that follows the
				// runner can pick up the new one.
				CamCtrl.ResetCam();
			
				// Stars picked up in the last try were destroyed, so every remaining target zone
				// is told to respawn before the count is cleared.
				GameObject[] targetZones = GameObject.FindGameObjectsWithTag("TargetZone");
				foreach( GameObject zone in targetZones){
					// The float argument is sent along with the message; StarRespawner.Respawn
					// takes no parameter.
					zone.SendMessage("Respawn", 0.0F);
				}
				// Cleared after the respawn so the next try needs StarsToGet stars again from
				// zero.
				StarsGathered = 0;
				// Restart lasts one frame: the runner is spawned once and editing resumes at once.
				GameState = GameStates.Editing;
			
			break;
		}
	}
	
	//Initial placement function that starts
	//the placement mode
	public void StartPlacement(int type){
			
			// Switching state first lets Update handle the very next click as a placement.
			GameState = GameStates.PlacingTrigger;
			
			PlacementHelper.SetActive(true);
			
			// Type numbers follow the GridTypes order (0 GoLeft to 3 Speed); any other value keeps
			// the previous type.
			if(type == 0){
				currentGridType = GridTypes.GoLeft;
			}else if(type == 1){
				currentGridType = GridTypes.GoRight;
			}else if(type == 2){
				currentGridType = GridTypes.Jump;
			}else if(type == 3){
				currentGridType = GridTypes.Speed;
			}
			
			PlayInteractionSound(0);
			
	}
	
	//Sound function to play a interaction sound of a
	//given ID (array position of audioclip array)
	//Powered by camera audiosource
	public void PlayInteractionSound(int id = 0){
		// Ids: 0 random interaction, 1 start, 2 placement, 3 error; other ids replay whatever clip
		// was set last.
		if(id == 0){
			// Random.Range with int bounds excludes the maximum, so this picks any index 0 to
			// Length-1; an empty array throws here.
			int tempId = Random.Range(0, InteractionSounds.Length);
			Camera.main.audio.clip = InteractionSounds[tempId];
		}else if(id == 1){
			Camera.main.audio.clip = StartSound;
		}
		else if(id == 2){
			Camera.main.audio.clip = PlacementSound;
		}
		else if(id == 3){
			Camera.main.audio.clip = ErrorSound;
		}
		
		Camera.main.audio.Play();
	}
	
	//GUI Comments: GUI.skin has to be set to the skin
	//each frame or it won't apply. (Unity Bug)
	void OnGUI(){
		
		// OnGUI can run several times per frame, so the buttons below must only change state, not
		// repeat work per call.
		GUI.skin = UISkin;
		
		switch(GameState){
		
			case GameStates.Start:
				
				GUI.Label(new Rect(Screen.width/2-150, Screen.height/2-50, 300, 100), "Welcome to Grid Runner \n\n Guide the runner into the goal by correcting his path.");
			
				if(GUI.Button(new Rect(Screen.width/2-100, Screen.height/2+100, 200, 50), "OK lets play!")){
					//Instantiate runner at start
					Instantiate(RunnerPrefab, RunnerStartPost.position, RunnerStartPost.rotation);
					PlayInteractionSound(0);
					//Change gamestate to editing phase
					GameState = GameStates.Editing;
				}
			
			break;
			
			case GameStates.Editing:
		
		
				//Editing phase, draw UI buttons to select
				//the different path changers
				if(UnlockedTier >= 1){
					//left
					if(GUI.Button(new Rect(20, Screen.height-120, 70, 70), "GoLeft")){
						StartPlacement(0);
					}
				}
				
				if(UnlockedTier >= 2){
					//right
					if(GUI.Button(new Rect(20, Screen.height-200, 70, 70), "GoRight")){
						StartPlacement(1);
					}
				}
				
				if(UnlockedTier >= 3){
					//jump
					if(GUI.Button(new Rect(20, Screen.height-280, 70, 70), "Jump")){
						StartPlacement(2);
					}
				}
				
				if(UnlockedTier >= 4){
					//speed
					if(GUI.Button(new Rect(20, Screen.height-360, 70, 70), "Speed")){
						StartPlacement(3);
					}
				}
				
				//play button
				if(GUI.Button(new Rect(Screen.width/2-6, Screen.height-100, 120, 70), "PLAY!")){
					PlayInteractionSound(1);
					GameState = GameStates.Running;
				}
				
				//reset button
				if(GUI.Button(new Rect(10, 10, 60, 60), "Reset")){
					PlayInteractionSound(0);
					// Reloading the scene discards all placed triggers and resets every field to
					// its scene value.
					Application.LoadLevel(Application.loadedLevel);
				}
				
		
			break;
			
			case GameStates.PlacingTrigger:
				GUI.Label(new Rect(Screen.width/2-150, 20, 300, 100), "Select a place to place the path changer. \n\n Hint: Click anywhere outside the grid to cancle.");
			break;
			
			case GameStates.Running:
				
				
				//Allow to abort the current try
				if(GUI.Button(new Rect(Screen.width-60, Screen.height-60, 50, 50), "Abort!")){
					// Assumes exactly one object tagged Runner exists while Running.
					RunnerCtrl runner = GameObject.FindGameObjectWithTag("Runner").GetComponent<RunnerCtrl>();
					runner.KillRunner();
					PlayInteractionSound(3);
					// KillRunner sets Gameover; overriding to Restart here skips the game over
					// screen.
					GameState = GameStates.Restart;
				}
				
			break;
			
			case GameStates.Won:
				//User reached the goal, continue to the next stage
				GUI.Label(new Rect(Screen.width/2-150, Screen.height/2-250, 300, 100), "WELL DONE! \n\n You solved the level!");
			
				if(GUI.Button(new Rect(Screen.width/2-100, Screen.height/2+150, 200, 50), "OK lets continue!")){
					//Next Stage
					Application.LoadLevel(NextLevelID);
				}
			break;
			
			case GameStates.Gameover:
				GUI.Label(new Rect(Screen.width/2-150, Screen.height/2-250, 300, 100), "GAME OVER! \n\n You run into a wall or off the level!");
			
				if(GUI.Button(new Rect(Screen.width/2-100, Screen.height/2+150, 200, 50), "OK lets try again!")){
					//Editing of the level
					PlayInteractionSound(0);
					GameState = GameStates.Restart;
				}
			
			break;
		}
	}
}
