/*
 * Shows Chartboost interstitials behind a screen blocker and runs a one-shot callback when the ad
 * closes, fails to load, or ten seconds pass. Start stores the instance that showInterstitial
 * relies on and hooks the SDK events. A dismissed ad is cached again for its location.
 */
using Chartboost;
using System;

using UnityEngine;
using System.Collections;

public class ChartboostHandler : MonoBehaviour
{
	public const int MILAGE_THRESHOLD = 3;

    private void Start()
    {
        _instance = this;
        CBBinding.init();
        CBManager.didCloseInterstitialEvent += InterstitialCallback;
        CBManager.didFailToLoadInterstitialEvent += InterstitialCallback;
        CBManager.didDismissInterstitialEvent += RecacheInterstitialCallback;
        if (!CBBinding.hasCachedInterstitial("default"))
        {
            CBBinding.cacheInterstitial("default");
        }
    }
	
	void OnDestroy() {
		afterInterstitialAction = null;
	}
	
	IEnumerator InterstitialTimeOut() {
		yield return new WaitForSeconds(10.0F);
		// The timeout goes through the same path as a close, so a stuck ad still hides the blocker
		// and runs the pending action.
		InterstitialCallback(null);
	}
	
#region Event Callbacks

    private void InterstitialCallback(string obj)
    {
        if (UIScreenManager.Instance != null)
        {
            UIScreenManager.Instance.Hide("ScreenBlocker");
            
            if(afterInterstitialAction != null) {
				
				afterInterstitialAction();
            }
            
        	// Cleared after running so that a later close event or the timeout cannot run the
        	// callback a second time.
        	afterInterstitialAction = null;
        }
		StopCoroutine("InterstitialTimeOut");
    }

    private void RecacheInterstitialCallback(string location)
    {
        CBBinding.cacheInterstitial(location);
    }

#endregion



	
#region Singleton
	private static ChartboostHandler _instance;
	private static Action afterInterstitialAction;

	public static void showInterstitial(Action callbackAction) {
		
		
		UIScreenManager.Instance.Show("ScreenBlocker");
		
		afterInterstitialAction = callbackAction;
		CBBinding.showInterstitial("default"); 
		
		
		// Started by name so that StopCoroutine with the same name in the callback can cancel it.
		_instance.StartCoroutine("InterstitialTimeOut");
	}
	

#endregion
	
}
