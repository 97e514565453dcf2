using UnityEngine;

/// <summary>
/// Switches an object between Standard shading and the Cyan original plus Red clone used for the
/// two eye views.
/// </summary>
public class StereoObject : MonoBehaviour {

	public Shader Normal;
	public Shader Red;
	public Shader Cyan;
	Color couleur;
	public bool InstantiateObject;
	public GameObject clone;
	
	void Awake(){
		//if this object has no mesh, return
		if(GetComponent<MeshFilter>()==null) return;
		
		// The colour is read before any shader swap and copied to the clone, so both eyes show the
		// same tint.
		couleur = GetComponent<Renderer>().material.color;
		
		if(clone!=null) clone.GetComponent<Renderer>().material.color=couleur;
		
		if(InstantiateObject) InstantiateObjectFu();
		
	}
	
	public void ToggletoStereoRedCyan(){
		//if this object has no mesh, return
		if(GetComponent<MeshFilter>()==null) return;
			
		Material temp = GetComponent<Renderer>().material;
		temp.shader = Cyan;
		GetComponent<Renderer>().material = temp;
		Material temp2 = new Material(GetComponent<Renderer>().material);
		temp2.shader= Red;
		if(clone!=null) clone.GetComponent<Renderer>().material = temp2;
	}
	
	public void ToggletoNormal(){
		//if this object has no mesh, return
		if(GetComponent<MeshFilter>()==null) return;
			
		GetComponent<Renderer>().material.shader=Normal;
	}
	
	void InstantiateObjectFu(){
		//if this object has no mesh, return
		if(GetComponent<MeshFilter>()==null) return;
		
		ToggletoStereoRedCyan();
	}
	
}
