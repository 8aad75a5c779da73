/*
 * Screen whose back action is empty, so pressing back does nothing while it is shown.
 */
using UnityEngine;

public class ScreenBlockerScreen : UIScreenManager.UIScreen
{
    public override void OnBack()
    {
        
    }
}
