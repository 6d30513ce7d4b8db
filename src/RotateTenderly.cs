using UnityEngine;

//Simple script that rotates the gameobject it is attached to
public class RotateTenderly : MonoBehaviour {

	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		// Scaled by deltaTime so the spin is 40 degrees per second regardless of frame rate.
		transform.Rotate(Vector3.forward * Time.deltaTime * 40);
	
	}
}
