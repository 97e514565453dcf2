using UnityEngine;

/// <summary>
/// Builds a red/cyan view from two eye cameras. They sit either side of Center and both aim at a
/// point focal units ahead of it.
/// </summary>
public class StereoManager : MonoBehaviour {

	public Camera Left;
	public Camera Right;
	public Camera Center;
	public float Eyesdistance = .02f;
	public float focal = 1.312f;

	public bool StereoMode;
	bool OldStereoMode;
	
	[HideInInspector]
	StereoObject[] StObjects;

	[Tooltip("The map we choose in the menu.")]
	public GameObject activeMap;
	
	
	void Start(){
		if(activeMap != null){			
			SetupMap();
		}
	}

	void SetupMap(){
		
		//_____________________________________________
		// FIND ALL SHADERS WE NEED.
		//_____________________________________________
		//STANDARD NORMAL SHADER
		Shader NormalShader = Shader.Find("Standard");
		//CYAN SHADER
		Shader CyanShader = Shader.Find("Anaglyph/DontUseThisShaders/cyanTransAlpha");
		//RED SHADER
		Shader RedShader = Shader.Find("Anaglyph/DontUseThisShaders/redTransAlpha");
		
		
		//_____________________________________________
		// ADD NEW STEREOOBJECTS TO THE MAP & set values
		//_____________________________________________
		//Find all objects on the map
		Transform[] trs = activeMap.GetComponentsInChildren<Transform>();
		//loop for all objects, if they HAVE a meshrenderer, add
		foreach(Transform tr in trs) {		    
		    // Only objects with a MeshRenderer get a clone. The clone is made a child so it moves
		    // with the original.
		    if(tr.gameObject.GetComponent<MeshRenderer>() != null){
				//instantiate new object
				//get renderer of existing object		
				//get meshfilter of existing object
				
				//change to stereo layer (hardcoded layer nr 10)
				tr.gameObject.layer = 10;
				
				// The clone draws the second eye's colour: StereoObject gives the original the
				// Cyan shader and the clone the Red one.
				GameObject ob1 = new GameObject();
				ob1.layer = 10;
				Transform master = ob1.transform;
				master.position = tr.transform.position;
				master.rotation = tr.transform.rotation;
				master.name = tr.transform.name + " (Stereo Clone)";
				master.tag = tr.transform.tag;
				// Assigning a parent keeps world scale, so the clone's local scale would become
				// the inverse of the parent's. The reset below makes it match the original
				// exactly.
				master.parent = tr.transform;
				
				//HOTFIX FOR WEIRD SCALE PROBLEM.
				master.localScale = new Vector3(1, 1, 1);
				
				//RENDERER
				Renderer r = ob1.AddComponent ( typeof (MeshRenderer)) as MeshRenderer;
				r.materials = tr.GetComponent<MeshRenderer>().materials;
				//MESH FILTER
				MeshFilter mf = ob1.AddComponent (typeof(MeshFilter)) as MeshFilter;
				mf.mesh = tr.GetComponent<MeshFilter>().mesh;
				//MESH COLLIDER
				if(tr.GetComponent<MeshCollider>() != null){
					MeshCollider mc = ob1.AddComponent (typeof(MeshCollider)) as MeshCollider;
					mc.sharedMesh = tr.GetComponent<MeshCollider>().sharedMesh;				
				}
				
				
				StereoObject so = tr.gameObject.AddComponent<StereoObject>();	
				so.clone = ob1;
				so.Normal = NormalShader;
				so.Cyan = CyanShader;
				so.Red = RedShader;

			}
		}
	}
	
	/// <summary>
	/// OldStereoMode starts false, so the first LateUpdate applies the stereo materials and turns
	/// on both eye cameras.
	/// </summary>
	void Awake() {
		StereoMode=true;
	}

	void LateUpdate() {
		// Each eye sits Eyesdistance from its parent's origin. For example, 0.02 gives 0.04
		// between the eyes.
		Right.transform.localPosition=Vector3.right*Eyesdistance;
		Left.transform.localPosition=-Vector3.right*Eyesdistance;
		// Both eyes converge on the point focal units straight ahead of Center. Objects at that
		// depth show no red/cyan offset.
		Right.transform.LookAt(Center.transform.position + Center.transform.TransformDirection(Vector3.forward) *focal);
		Left.transform.LookAt(Center.transform.position + Center.transform.TransformDirection(Vector3.forward) *focal);
			
		
		// Materials are swapped only when the mode changes, because FindObjectsOfType scans the
		// whole scene.
		if(StereoMode!=OldStereoMode){
			StObjects = FindObjectsOfType(typeof(StereoObject)) as StereoObject[];
			// The loop runs once even with no StereoObject, so the eye cameras and OldStereoMode
			// still follow the change.
			for(int i=0;i<Mathf.Max(StObjects.Length, 1);i++){				
				if(StereoMode){
					if(i<StObjects.Length) StObjects[i].ToggletoStereoRedCyan();
					Left.enabled=true;
					Right.enabled=true;	
					// Center draws every layer except 9 in both modes.
					Center.cullingMask = ~(1 << 9);
					OldStereoMode=StereoMode;
					}
				if(!StereoMode){
					if(i<StObjects.Length) StObjects[i].ToggletoNormal();
					Left.enabled=false;
					Right.enabled=false;
					Center.cullingMask = ~(1 << 9);
					OldStereoMode=StereoMode;
					PlayerPrefs.SetInt("stereoMode", 0);
					}
				}
		}
	}
}
