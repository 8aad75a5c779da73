/*
 * Cycles a button through player skins and applies the shown one only if it is unlocked. Sprite
 * names, materials and GameData skin indexes line up by position. Toggle advances the name with
 * wraparound, and UpdateDisplay saves SkinIndex and puts materials[index] on skinRenderer only
 * when UnlockedSkins contains that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ToggleSkinButton : MonoBehaviour {
	[SerializeField]
	private UISprite lockIcon;
	
	[SerializeField]
	private GameObject prompt;
	
	[SerializeField]
	private UISprite buttonSprite;
	
	[SerializeField]
	private List<Material> materials;
	
	[SerializeField]
	private Renderer skinRenderer;
	
	[SerializeField]
	private List<string> correspondingButtonSpriteNames;
	
	[SerializeField]
	private string currentSkinButtonSpriteName;
	
	void OnEnable() {
		currentSkinButtonSpriteName = correspondingButtonSpriteNames [GameData.Instance.SkinIndex];
		UpdateDisplay ();
	}
	
	public void Toggle() {
		int currentIndex = correspondingButtonSpriteNames.IndexOf(currentSkinButtonSpriteName);
		currentIndex++;
		
		if (currentIndex < 0) {
			currentIndex = 0;
		} else if (currentIndex >= correspondingButtonSpriteNames.Count) {
			currentIndex = 0;
		}
		
		currentSkinButtonSpriteName = correspondingButtonSpriteNames [currentIndex];
		UpdateDisplay ();
	}
	
	void UpdateDisplay() {
		int currentIndex = correspondingButtonSpriteNames.IndexOf(currentSkinButtonSpriteName);
		if (currentIndex < 0) {
			currentIndex = 0;
		}
		
		currentSkinButtonSpriteName = correspondingButtonSpriteNames[currentIndex];
		buttonSprite.spriteName = currentSkinButtonSpriteName;
		
		GameData gameData = GameData.Instance;		
		
		int[] unlockedSkins = gameData.UnlockedSkins;
		foreach(int us in unlockedSkins) {
			if(us == currentIndex) {
				
				gameData.SkinIndex = currentIndex;
				
				lockIcon.enabled = false;
				prompt.SetActive(false);
				
				// Only an unlocked index reaches this line, so a locked choice keeps the current
				// material on the renderer.
				skinRenderer.material = materials[currentIndex];
				
				return;
			}
		}
		
		// Turning the prompt off and then on restarts it even when it is already active.
		prompt.SetActive(false);
		prompt.SetActive(true);
		lockIcon.enabled = true;
	}
}
