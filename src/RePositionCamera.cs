using UnityEngine;

//Repositions the camera after a zoom of move up and down
//Controlls camera x,z position
public class RePositionCamera : MonoBehaviour {

	//Movement target if repositionning is needed
	public Transform target;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	
		//if camera is not set correctly, move it frame based to
		//transform position to remove judder
		transform.position = new Vector3(target.position.x-3, transform.position.y, target.position.z-3);
	
	}
}
