using UnityEngine;

//Controlls the helper object that allows for interactive placement
//of a path changer. Shows where you can place it, how it will look
//and if you have a valid placement gameobject under your mouse cursor
public class PlacementHelperCtrl : MonoBehaviour {
	
	//Color when placement is valid
	public Color ValidColor;
	//Color when placement is invalid
	public Color InvalidColor;
	//Validity flag
	public bool ValidPlacement;
	
	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
			
			//Check for the first hit under the mouse cursor, check which
			//tag it has and set a valid / invalid flag respectivly. Visualize
			//hitpoint and stitching with color
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// Unlike GameCtrl's click test, this ray has no layer mask, so the first collider of
			// any kind decides validity.
			if(Physics.Raycast(ray, out hit, 100)){
				renderer.enabled = true;
				if(hit.transform.gameObject.tag == "GridBlock" || hit.transform.gameObject.tag == "Wall"){
					// Sits the helper on top of the block: block y plus its z scale plus 0.51, for
					// example y 0 and scale 1 give 1.51.
					transform.position = new Vector3(hit.transform.position.x, hit.transform.position.y + hit.transform.localScale.z + 0.51f, hit.transform.position.z);
					renderer.material.color = ValidColor;
					ValidPlacement = true;
				}else{
					transform.position = hit.point;
					renderer.material.color = InvalidColor;
					ValidPlacement = false;
				}
			}else{
				// Hidden when nothing is under the cursor, while an invalid hit still shows it in
				// InvalidColor.
				renderer.enabled = false;
				ValidPlacement = false;
			}
			
	}
}
