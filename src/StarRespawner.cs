using UnityEngine;

//Simple respawn implementation for the star prefab
//uses myPrefab to select the desired prefab for respawn
public class StarRespawner : MonoBehaviour {

	public GameObject myPrefab;

	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Spawns a fresh copy in place and removes this one, so every respawn resets the star fully.
	/// </summary>
	void Respawn(){
		
		print("RESPAWN!");
		
		Instantiate(myPrefab, transform.position, transform.rotation);
		Destroy(gameObject);
	}
	
	/// <summary>
	/// Clicking a star respawns it in the same way, in any game state.
	/// </summary>
	void OnMouseDown(){
		print("RESPAWN!");
		
		Instantiate(myPrefab, transform.position, transform.rotation);
		Destroy(gameObject);
	}
	
	
	
}
