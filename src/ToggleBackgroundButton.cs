/*
 * Cycles a button through background choices and applies the shown one only if it is unlocked.
 * correspondingButtonSpriteNames, backgrounds and GameData's background indexes line up by
 * position. OnEnable starts from the saved BackgroundIndex, Toggle steps to the next name, and
 * UpdateDisplay checks it against UnlockedBackgrounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleBackgroundButton : MonoBehaviour {
	[SerializeField]
	private UISprite lockIcon;
	
	[SerializeField]
	private GameObject prompt;
	
	[SerializeField]
	private UISprite buttonSprite;
	
	[SerializeField]
	private List<GameObject> backgrounds;
	
	[SerializeField]
	private List<string> correspondingButtonSpriteNames;
	
	[SerializeField]
	private string currentBackgroundButtonSpriteName;
	
	void OnEnable() {
		currentBackgroundButtonSpriteName = correspondingButtonSpriteNames [GameData.Instance.BackgroundIndex];
		UpdateDisplay ();
	}
	
	public void Toggle() {
		// Wraps around: with three names and the current one at index 2, the increment gives 3,
		// which resets to 0. A name missing from the list gives -1 and then 0.
		int currentIndex = correspondingButtonSpriteNames.IndexOf(currentBackgroundButtonSpriteName);
		currentIndex++;
		
		if (currentIndex < 0) {
			currentIndex = 0;
		} else if (currentIndex >= correspondingButtonSpriteNames.Count) {
			currentIndex = 0;
		}
		
		currentBackgroundButtonSpriteName = correspondingButtonSpriteNames [currentIndex];
		UpdateDisplay ();
	}
	
	void UpdateDisplay() {
		int currentIndex = correspondingButtonSpriteNames.IndexOf(currentBackgroundButtonSpriteName);
		if (currentIndex < 0) {
			currentIndex = 0;
		}
		
		currentBackgroundButtonSpriteName = correspondingButtonSpriteNames[currentIndex];
		buttonSprite.spriteName = currentBackgroundButtonSpriteName;
		
		GameData gameData = GameData.Instance;		
		
		int[] unlockedBackgrounds = gameData.UnlockedBackgrounds;
		foreach(int ub in unlockedBackgrounds) {
			if(ub == currentIndex) {
				
				foreach(GameObject bg in backgrounds) {
					bg.SetActive(false);
				}
				
				backgrounds[currentIndex].SetActive(true);
				
				gameData.BackgroundIndex = currentIndex;	
				
				lockIcon.enabled = false;
				prompt.SetActive(false);
				
				return;
			}
		}
		
		// A locked choice leaves the saved BackgroundIndex and the active background unchanged.
		// Turning the prompt off before turning it on restarts it even if it was already showing.
		prompt.SetActive(false);
		prompt.SetActive(true);
		lockIcon.enabled = true;
	}
}
