/*
 * On touch release, a horizontal drag larger than swipeSensitivity turns the tutorial: rightward
 * calls Previous, leftward calls Next, and smaller drags do nothing.
 */
using UnityEngine;

public class UITutorialSwiper : MonoBehaviour {
	
	void OnPress( bool isDown )
	{
		if (!isDown) {
			Vector2 dragDelta = UICamera.currentTouch.totalDelta;
			Debug.Log(dragDelta.x);
			if (dragDelta.x > swipeSensitivity) {
				tutorialScreen.Previous();
			} else if (dragDelta.x < -swipeSensitivity) {
				tutorialScreen.Next();
			}
		}
	}
	[SerializeField]
	private float swipeSensitivity;
	[SerializeField]
	private UITutorial tutorialScreen;
}
