/*
 * Pages a camera through tutorial stops. tutorialObjects holds the stops and tutorialIndicators
 * the page markers, both indexed the same way. OnEnable resets to page 0. Previous and Next move
 * one page at a time, tweening the camera and moving the highlight.
 */
using UnityEngine;

public class UITutorial : UIScreen {
	[SerializeField]
	private GameObject[] tutorialObjects;
	
	[SerializeField]
	private UISprite[] tutorialIndicators;
	
	[SerializeField]
	private GameObject cameraObject;

	[SerializeField]
	private TweenPosition cameraTweener;

	/// <summary>
	/// The current page, kept between 0 and tutorialObjects.Length - 1 by the guards in Previous
	/// and Next.
	/// </summary>
	private int index = 0;
	
	private bool fromTutorialButton;
	
	public bool isFromTutorialButton {
		get { return fromTutorialButton;  }
	}

	void OnEnable() {
		index = 0;                                                      
		
		cameraObject.transform.position = tutorialObjects[index].transform.position;

		// Starts at 1 because index 0 gets the highlight colour just after.
		for (int a = 1; a < tutorialIndicators.Length; a++) {
			tutorialIndicators[a].color = new Color(255, 255, 255);
		}
		
		tutorialIndicators[index].color = new Color(255, 255, 0);
	}

	public void Previous() {
		if (index == 0) {
			return;
		}

		//Stop animating.
		cameraTweener.ResetToBeginning();
		
		// Snapping the camera to the current stop first means the new tween starts from a settled
		// place, even if the previous tween was cut off midway.
		cameraObject.transform.position = tutorialObjects[index].transform.position;
		
		tutorialIndicators[index].color = new Color(255, 255, 255);

		index--;
		
		Debug.Log("From: " + cameraObject.transform.localPosition + " TO: " + tutorialObjects[index].transform.localPosition);
		
		// from and to are set after the index changes, so the tween runs from the old stop to the
		// new one.
		cameraTweener.from = cameraObject.transform.localPosition;
		cameraTweener.to =  tutorialObjects[index].transform.localPosition;

		cameraTweener.Play(true);
		
		tutorialIndicators[index].color = new Color(255, 255, 0);
	}

	public void Next() {
		if (index == tutorialObjects.Length - 1) {
			return;
		}

		//Stop animating.
		cameraTweener.ResetToBeginning();
		
		// Same snap as in Previous, so an interrupted tween does not shift the starting point.
		cameraObject.transform.position = tutorialObjects[index].transform.position;		
		
		tutorialIndicators[index].color = new Color(255, 255, 255);

		index++;

		Debug.Log("From: " + cameraObject.transform.localPosition + " TO: " + tutorialObjects[index].transform.localPosition);
		
		cameraTweener.from = cameraObject.transform.localPosition;
		cameraTweener.to =  tutorialObjects[index].transform.localPosition;
		
		cameraTweener.Play(true);
		
		tutorialIndicators[index].color = new Color(255, 255, 0);
	}

	public void CloseTutorial() {
		StMan.HideTutorialScreen();
	}
	
	/// <summary>
	/// Activating the object resets it to the first page through OnEnable; isFromTutorialButton
	/// then reports the flag passed here.
	/// </summary>
	public void OpenTutorial(bool fromTutorialButton) {
		gameObject.SetActive(true);
		
		this.fromTutorialButton = fromTutorialButton;
	}
}
