/*
 * Credits screen that maps the back button to hiding itself while enabled and removes that mapping
 * when disabled.
 */
using UnityEngine;

public class UICreditsScreen : UIScreen
{
	void Start()
	{
		
	}
	
	void Update()
	{
	
	}

	void OnEnable()
	{
		BackButtonActionManager.Instance.RegisterBackAction(GoBack);
	}
	
	void OnDisable()
	{
		if(BackButtonActionManager.Instance != null)
							BackButtonActionManager.Instance.PopAction(GoBack);		
	}
	
	public void GoBack()
	{
		StMan.HideCreditsScreen();
	}
}
