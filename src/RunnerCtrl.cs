using UnityEngine;

//Controlls the runner in the game.
public class RunnerCtrl : MonoBehaviour {

	public float RunnerSpeed = 1;
	/// <summary>
	/// Base speed the runner returns to after a jump; Speed triggers scale it too.
	/// </summary>
	protected float RunnerSpeed_orig;
	public float JumpForce = 2;
	//Jump duration in frames
	public int JumpDuration;
	//Raycast that traces if the runner will allready collided with a wall
	public Transform RayToWallOrigin;
	//Factor used by the speed up path changer
	public float SpeedUpMultiplier = 2;
	//Flag to see if a path changer was executed (not reaching the trigger
	public bool TriggerExecuted = false;
	
	//Death effect
	public GameObject DeathPrefab;
	//effect for star contact
	public GameObject GetStarEffect;
	//Killtrail
	public GameObject myTrail;
		
	//Hold the state of the runner
	//false: runner is on allright on the floor
	//true: runner is in a jump
	public bool Jumping = false;
	//flag to tell taht the runner is affected by a speedup
	protected bool SpeedUpActive = false;
	//Time in second that the speed up works
	public float SpeedUpTime = 10;
	//timer set to start speed up time
	protected float SpeedUpResetTime = -5;
	//Timer to controll jump duration
	protected int JumpTimer = 0;
	//flag to see if the runner is allready in a trigger
	protected bool TriggerActive = false;
	
	//Sounds
	//audioclip when the path changer is left path
	public AudioClip GoLeftSound;
	//audioclip when the path changer is path right
	public AudioClip GoRightSound;
	//audioclip when the path changer is jumps
	public AudioClip JumpSound;
	//audioclip when the path changer is speed up
	public AudioClip SpeedSound;
	//audioclip when the runner runs into a wall
	public AudioClip DeathSound;
	//audioclip when the runner collides with the star
	public AudioClip GetStarSound;
	
	// Use this for initialization
	void Start () {
	
		RunnerSpeed_orig = RunnerSpeed;
	
	}
	
	// Update is called once per frame
	//runner update called framebased
	void FixedUpdate() {
	
		// The runner stays frozen until PLAY sets Running, and stops again on Won or Gameover.
		if(GameCtrl.GameState != GameCtrl.GameStates.Running){
			return;
		}
		
		if(Jumping){
			//Slow down jumping movement
			
			//Slow down calc:
			// Variable factor = 1 + (runner_speed /2) to set grow over time
			// set minimum to 1.02 to restrict slowdown
			// set maximum to 6
			
			if(SpeedUpActive){
				// With speed 2, factor is clamp(2.001, 1.02, 6) = 2.001, so each step roughly
				// halves speed until it drops below half the base.
				float factor = Mathf.Clamp(1.001f + (RunnerSpeed/2), 1.02f, 6);
				if(RunnerSpeed > RunnerSpeed_orig/2){
					// The check stops the decay at about half the base speed while sped up.
					RunnerSpeed /= factor;
				}
			}else{
				//Slow down by factor
				RunnerSpeed /= 1.02f;
			}
			
			JumpTimer++;
			if(JumpTimer >= JumpDuration){
				JumpTimer = 0;
				Jumping = false;
			}
		}
		else{
			//restore to orig speed
			if(RunnerSpeed < RunnerSpeed_orig){
				// Grows back 10 percent per step after landing, then snaps to the base so it never
				// overshoots.
				RunnerSpeed *= 1.1f;
			}else{
				RunnerSpeed = RunnerSpeed_orig;
			}
		}
		
		//Time to disable speed up mode and return to original speed
		if(SpeedUpActive && Time.time > SpeedUpResetTime){
			// Undoes the Speed trigger's multiply on both current and base speed; it is made only
			// once per speed-up.
			RunnerSpeed /= SpeedUpMultiplier;
			RunnerSpeed_orig /= SpeedUpMultiplier;
			SpeedUpActive = false;
			SpeedUpResetTime = 0;		
		}
		
		
		
		//Move the gameobject
		transform.Translate(Vector3.forward * RunnerSpeed);
		
		//Destory the runner if he ran off the level
		if(transform.position.y < -15){
			// Falling below y -15 counts as leaving the level.
			KillRunner();
		}
	}
	
	//If the runner is on a path changer
	void OnTriggerStay(Collider other){
	
		//Force a rotation if the runner is over the next grid
		
		if(other.transform.parent == null){
			//no parent (disabled collider)
			return;
		}
		
		float triggerDistance = 0.6f;
		
		//flag that the trigger is active at the moment
		TriggerActive = true;
		
		string parentTag = other.transform.parent.gameObject.tag;
		
		if(parentTag == "GoLeft"){
			//Calc distance between my object (runner) and the
			//trigger
			float distance = Vector3.Distance(transform.position, other.gameObject.transform.position);
			// While sped up the distance test is dropped, since at high speed the runner can pass
			// the 0.6 window between steps.
			if((distance < triggerDistance && TriggerExecuted == false) || (SpeedUpActive == true && TriggerExecuted == false)){
				//rotate and snap runner to grid center
				transform.Rotate(Vector3.up * -90);
				// Snapping to the changer's centre keeps the runner aligned to the grid after the
				// 90 degree turn.
				transform.position = other.transform.parent.transform.position;
				TriggerExecuted = true;
				//play sound
				PlayEventSound(0);
			}
		}
		
		
		if(parentTag == "GoRight"){
			//Calc distance between my object (runner) and the
			//trigger
			float distance = Vector3.Distance(transform.position, other.gameObject.transform.position);
			if((distance < triggerDistance && TriggerExecuted == false) || (SpeedUpActive == true && TriggerExecuted == false)){
				//rotate and snap runner to grid center
				transform.Rotate(Vector3.up * 90);
				transform.position = other.transform.parent.transform.position;
				TriggerExecuted = true;
				//play sound
				PlayEventSound(1);
			}
		}
		
		if(parentTag == "Jump"){
			//Force jump if the runner is over the next grid		
			if(SpeedUpActive){
				// Sped up, the force grows with current speed, for example 2 * 2 * (2 + 1.5) = 14
				// instead of 2.
				float yforce = JumpForce * SpeedUpMultiplier * (RunnerSpeed + 1.5f);
				// This runs every physics step the runner stays in the trigger, so the total push
				// grows with time spent inside.
				rigidbody.AddRelativeForce(Vector3.up * yforce);
			}else{
				rigidbody.AddRelativeForce(Vector3.up * JumpForce);
			}
			
			if(Jumping == false){
				PlayEventSound(2);
				Jumping = true;
			}
		}
		
		// TriggerExecuted stops the multiply from repeating every step while inside the same
		// trigger.
		if(parentTag == "Speed" && TriggerExecuted == false){
			//Create some speed, just multiply the speed by the speed factor;
			//a Speed changer passed while sped up only restarts the timer
			if(SpeedUpActive == false){
				RunnerSpeed *= SpeedUpMultiplier;
				RunnerSpeed_orig *= SpeedUpMultiplier;
			}
			SpeedUpResetTime = Time.time+SpeedUpTime;
			SpeedUpActive = true;
			TriggerExecuted = true;
			PlayEventSound(3);
		}
	
		

		//Collided with target zone
		if(parentTag == "TargetZone"){
			
			PlayEventSound(5);
			
			//core star logic - gather stars to continue
			GameCtrl gameCtrl = GameObject.Find("00_GameCtrl").GetComponent<GameCtrl>();
			// Each target zone is destroyed after counting, so it adds one star only once per try.
			gameCtrl.StarsGathered++;
				
			//Instantiate get star effect
			Instantiate(GetStarEffect, other.transform.position, other.transform.rotation);
			
			//Destroy collided object
			Destroy(other.gameObject);

			// Reaching StarsToGet sets Won, which also freezes the runner in FixedUpdate.
			if(gameCtrl.StarsGathered >= gameCtrl.StarsToGet){
				GameCtrl.GameState = GameCtrl.GameStates.Won;
			}
		}
		
	}
	
	//Same as GameCtrl ;)
	public void PlayEventSound(int id = 0){
		// Ids: 0 left, 1 right, 2 jump, 3 speed, 4 death, 5 star.
		if(id == 0){
			Camera.main.audio.clip = GoLeftSound;
		}else if(id == 1){
			Camera.main.audio.clip = GoRightSound;
		}else if(id == 2){
			Camera.main.audio.clip = JumpSound;
		}else if(id == 3){
			Camera.main.audio.clip = SpeedSound;
		}else if(id == 4){
			Camera.main.audio.clip = DeathSound;
		}else if(id == 5){
			Camera.main.audio.clip = GetStarSound;
		}
		
		Camera.main.audio.Play();
	}
	
	/// <summary>
	/// Walls are also floor for placed changers, so a contact alone is not fatal; only a wall
	/// straight ahead kills.
	/// </summary>
	void OnCollisionEnter(Collision other){
		//Check for wall collision
		if(other.gameObject.tag == "Wall"){
			//Before the death check it with a dedicated raycast in direction of forward vector
			RaycastHit hit;
			//Cast the ray 0.51 units ahead
			if(Physics.Raycast(transform.position, RayToWallOrigin.forward, out hit, 0.51f)){
					//If the raycast detects something ahead
					//look what tag it has
					if(hit.transform.gameObject.tag == "Wall"){
							//Normal: Kill Runner
							print("Ray hit something, time to die "+hit.transform.gameObject.name);
							KillRunner();
					}
			}else{
				//Ignore the wall collision if the raycast finds nothing
				//the runner can't run into a wall he is not directly
				//looking upon, so little glitches arround the floor
				//or the wall will be ignored
				print("Ray didn't hit anything");
			}
			
		}
		
		//Fallback if jump key enabled and the runner collides with the
		//floor while jumping
		
		if(other.gameObject.tag == "GridBlock" || other.gameObject.tag == "Wall"){
			// Landing on a block or wall ends the jump, letting speed recover.
			if(Jumping){
				Jumping = false;
			}
		}
	}
	
	/// <summary>
	/// Any trigger exit resets the flags, so the next changer can fire even if it overlaps.
	/// </summary>
	void OnTriggerExit(Collider other){
		//Reset the trigger flag to allow the execution of the next
		//trigger
		TriggerExecuted = false;
		TriggerActive = false;
	}
	
	
	//Called if the runner ducks off or run into a wall
	//Disables runner and sets gamestate to gameover
	//Possible to add a death emitter here
	public void KillRunner(){
		
		// The state changes before the object is destroyed so other scripts see Gameover at once.
		GameCtrl.GameState = GameCtrl.GameStates.Gameover;
		Instantiate(DeathPrefab, transform.position, transform.rotation);
		//dettach my droping trailer
		myTrail.transform.parent = null;
		PlayEventSound(4);
		// The trail was detached first so it survives the runner's destruction.
		Destroy(gameObject);
	}
}
