using UnityEngine;

//Lets the player move the camera up and down and turn it
//with the input axes; ResetCam undoes that
public class CameraCtrl : MonoBehaviour {
	
	//Units a second the camera moves up and down
	public float MoveSpeed = 5;
	//Degrees a second the camera turns
	public float TurnSpeed = 90;
	
	//Place the camera started at
	protected Vector3 startPosition;
	//Turn the camera started with
	protected Quaternion startRotation;
	
	// Use this for initialization
	void Start () {
	
		startPosition = transform.position;
		startRotation = transform.rotation;
	
	}
	
	// Update is called once per frame
	void Update () {
	
		//Vertical moves up and down, Horizontal turns about y
		transform.Translate(Vector3.up * Input.GetAxis("Vertical") * MoveSpeed * Time.deltaTime);
		transform.Rotate(Vector3.up * Input.GetAxis("Horizontal") * TurnSpeed * Time.deltaTime);
	
	}
	
	//Puts the camera back where it started
	public void ResetCam(){
		transform.position = startPosition;
		transform.rotation = startRotation;
	}
}
