using UnityEngine;


//Set the correct texture for the path changer
//on the child and access the text child to set
//the child text to the represented movement / information
//(jump, left right, etc)
public class TriggerVisualUpdater : MonoBehaviour {

	//Textures
	public Texture GoLeft;
	public Texture GoRight;
	public Texture Jump;
	public Texture Speed;
	//Reference to the attached textmesh
	
	public TextMesh myText;

	// Use this for initialization
	void Start () {
		
		// Reads the tag GameCtrl set right after instantiating the parent, which is before this
		// Start runs.
		string parentTag = transform.parent.gameObject.tag;
		
		// A parent tag other than the four types leaves the default texture and text.
		if(parentTag == "GoLeft"){
			renderer.material.SetTexture("_MainTex", GoLeft);
			// The text child is optional; only the texture is always set.
			if(myText != null){
				myText.text = "LEFT";
			}
		}
		
		if(parentTag == "GoRight"){
			renderer.material.SetTexture("_MainTex", GoRight);
			if(myText != null){
				myText.text = "RIGHT";
			}
		}
		
		if(parentTag == "Jump"){
			renderer.material.SetTexture("_MainTex", Jump);
			if(myText != null){
				myText.text = "JUMP";
			}
		}
		
		if(parentTag == "Speed"){
			renderer.material.SetTexture("_MainTex", Speed);
			if(myText != null){
				myText.text = "SPEED";
			}
		}
	}
}
