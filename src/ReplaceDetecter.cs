using UnityEngine;

//Detects rayhits in the editor and shows
//the replace indicator over the selected
//path changer gameobject
public class ReplaceDetecter : MonoBehaviour {
	
	//Reference to the renderer attached
	//to the child of the path changer
	public Renderer myR;
	public Material ReplaceMat;
	public Color ReplaceColor;
	
	//Material of the attached gameobject (target)
	protected Material originalMat;
	protected Color originalColor;
	
	// Use this for initialization
	void Start () {
	
		// Reading material makes a per-renderer copy, so the stored colour and the texture copied
		// below belong to this instance only.
		originalMat = myR.material;
		originalColor = myR.material.color;
		
		//Get original texture and apply it to the replace mat
		Texture origTex = originalMat.GetTexture("_MainTex");
		// ReplaceMat is a shared asset; every ReplaceDetecter writes its own texture into it, so
		// the last Start wins.
		ReplaceMat.SetTexture("_MainTex", origTex);
	
	}
	
	void OnMouseOver(){
		//Turn on the indicator if the
		//mouse is over (raycast)
		if(GameCtrl.GameState == GameCtrl.GameStates.Editing){
			myR.renderer.enabled = true;
		}
	}
	
	void OnMouseExit(){
		//Turn off the indicator
		if(GameCtrl.GameState == GameCtrl.GameStates.Editing){
			myR.renderer.enabled = false;
		}
	}
	
	void OnMouseUp(){
		// Only reacts while editing, so clicks during a run cannot remove path changers.
		if(GameCtrl.GameState == GameCtrl.GameStates.Editing){
			
			//Get the game controller instance by name
			GameCtrl gameCtrl = GameObject.Find("00_GameCtrl").GetComponent<GameCtrl>();
			//Use grid block type to place a block of the same type (replace action)
			string parentTag = transform.parent.gameObject.tag;
			
			// Enters placement with the same type, then the old changer is destroyed, so clicking
			// one moves it.
			switch(parentTag){
				case "GoLeft":
					gameCtrl.StartPlacement(0);
				break;
			
				case "GoRight":
					gameCtrl.StartPlacement(1);
				break;
			
				case "Jump":
					gameCtrl.StartPlacement(2);
				break;
			
				case "Speed":
					gameCtrl.StartPlacement(3);
				break;
			}
			
		//Destroy the current path changer
		Destroy(transform.parent.gameObject);
		}
	}
}
