using UnityEngine;

public class SlideControl : MonoBehaviour {

	[SerializeField]
	private Transform sliderTransform;
	
	[SerializeField]
	private Transform minimumTransform;
	
	[SerializeField]
	private Transform maximumTheTransform;
	
	// Use this for initialization
	void Start () {
		
		
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 mousePosition = Input.mousePosition;
		
		// Button 1 is the right mouse button. The screen-pixel position is written unchanged into
		// localPosition.
		if(Input.GetMouseButtonDown(1)) {
			sliderTransform.localPosition = mousePosition;
		}
	}
}
