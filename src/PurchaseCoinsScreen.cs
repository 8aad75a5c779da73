/*
 * Sells coin bundles for real money through ApppsController, a singleton payment controller. Start
 * registers four callbacks on it. Show does not display the screen itself; it asks the controller
 * to select a payment method. The selection callback, SetPaymentScheme, stores the scheme, fills
 * the four bundle labels from CoinPurchaseData and only then calls base.Show. Each Buy method asks
 * for confirmation and calls StartPurchase, which stores the bundle id in currentSelectedItem. The
 * completion callback uses that id to award coins, unlock extras and log an event, so
 * purchaseScheme and currentSelectedItem are the state shared between a request and its callbacks.
 */
using SD.Common;
using System;
using UnityEngine;

/// <summary>
/// Implementation of the UIScreen that will handle purchasing game items.
/// </summary>
public class PurchaseCoinsScreen : UIScreenManager.UIScreen
{
    /// <summary>
    /// Set only by SetPaymentScheme, and it holds the enum's zero value until a payment method has
    /// been chosen. It selects which price and coin table StartPurchase and the completion handler
    /// read.
    /// </summary>
    CoinPurchaseData.CoinPurchaseTypes purchaseScheme;

    /// <summary>
    /// Dark backdrop that OnEnable turns on only while a GameplayManager exists.
    /// </summary>
    [SerializeField] GameObject blackBG;
    private string bundleIdprefix;
    /// <summary>
    /// The item id to be consumed.
    /// </summary>
    private string currentSelectedItem = string.Empty;

    /// <summary>
    /// Handler when on starting the app.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // An exception at any step while wiring the callbacks is caught and only logged, so the
        // screen can be left without purchase callbacks.
        try
        {
            // Selection and cancellation both go to SetPaymentScheme, which returns early when the
            // string it receives contains "cancelled".
            ApppsController.Instance.onPaymentSelected = SetPaymentScheme;
            ApppsController.Instance.onPaymentSelectCancelled = SetPaymentScheme;
            // These are plain assignments, so they replace any handler the controller already
            // holds instead of adding one. Only the most recently started instance of this screen
            // receives the results.
            ApppsController.Instance.onPurchaseCompleted = HandleOnPurchaseCompleteEvent;
            ApppsController.Instance.onPurchaseFailed = HandleOnPurchaseFailedEvent;

            SetPurchaseData();
        }
        catch (System.Exception)
        {
            Debug.Log("IAP instance is null.");
        }
    }

    public override void Show()
    {
        // base.Show is not called here. The screen appears only when the payment selection
        // callback reaches the end of SetPaymentScheme, so a cancelled selection leaves it hidden.
        ApppsController.Instance.SelectPayment();
    }

    /// <summary>
    /// Purchases an item.
    /// </summary>
    /// <param name="bundleID"></param>
    public void StartPurchase(string bundleID)
    {
        // Marks that the user acted on this screen, so OnBack plays an interstitial before going
        // to the main menu. OnEnable clears the flag.
        ApplicationMain.Instance.hasAction = true;

        // Stored before the request so HandleOnPurchaseCompleteEvent knows which bundle to award.
        // It is cleared on completion but not on failure.
        currentSelectedItem = bundleID;
        // The price comes from the current purchaseScheme's table, so the same id can cost
        // different amounts under Smart, Globe or Google.
        int price = CoinPurchaseData.GetPurchaseData(purchaseScheme, currentSelectedItem).price;
        bool consume = true;

        // New payment controller
        ApppsController.Instance.PurchaseItem(bundleID, price, bundleID, consume);
    }

    /// <summary>
    /// Refreshes the purchase data.
    /// </summary>
    private void SetPurchaseData()
    {
        CoinPurchaseData.PurchaseData[] purchaseData = CoinPurchaseData.GetAllPurchaseData();
        for (int i = 0; i < purchaseData.Length; i++)
        {
        }
    }

    /// <summary>
    /// Matching is case-insensitive for "SMART" and "GLOBE". Any other value that does not contain
    /// "cancelled" falls back to the Google scheme. Example: "globe" becomes Globe, and "Card"
    /// becomes Google.
    /// </summary>
    private void SetPaymentScheme(string paymentType)
    {
        // A cancelled selection returns before base.Show, so the screen stays hidden and
        // purchaseScheme keeps its previous value. This check is case-sensitive, unlike the
        // comparisons below.
        if (paymentType.Contains("cancelled"))
        {
            return;
        }
        else if(paymentType.ToUpper() == "SMART")
        {
            purchaseScheme = CoinPurchaseData.CoinPurchaseTypes.Smart;
        }else if(paymentType.ToUpper() == "GLOBE")
        {
            purchaseScheme = CoinPurchaseData.CoinPurchaseTypes.Globe;
        }else
        {
            purchaseScheme = CoinPurchaseData.CoinPurchaseTypes.Google;
        }

        // Each tier writes two named UI values: the coin amount as text and the preformatted
        // price, both from the chosen scheme's table. The ids coins_tier1 to coins_tier4 must
        // match those passed by the Buy methods.
        UIDataManager.Instance.ChangeValue("StandardBundleCoins", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier1").coinValue.ToString());
        UIDataManager.Instance.ChangeValue("StandardBundlePrice", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier1").priceDisplay);

        UIDataManager.Instance.ChangeValue("MegaBundleCoins", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier2").coinValue.ToString());
        UIDataManager.Instance.ChangeValue("MegaBundlePrice", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier2").priceDisplay);

        UIDataManager.Instance.ChangeValue("PremiumPackageCoins", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier3").coinValue.ToString());
        UIDataManager.Instance.ChangeValue("PremiumPackagePrice", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier3").priceDisplay);

        UIDataManager.Instance.ChangeValue("SupremePackageCoins", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier4").coinValue.ToString());
        UIDataManager.Instance.ChangeValue("SupremePackagePrice", CoinPurchaseData.GetPurchaseData(purchaseScheme, "coins_tier4").priceDisplay);

        // The screen is shown only now, after its labels hold the selected scheme's values.
        base.Show();
    }
    /// <summary>
    /// Consumes the current purchase.
    /// </summary>
    /// <param name="key"></param>
    private void HandleOnPurchaseCompleteEvent(string key)
    {
        Debug.Log("Purchase complete: " + currentSelectedItem);

        // The key argument is not used. Coins are looked up from currentSelectedItem and the
        // current purchaseScheme, so both must still hold the values set when the purchase
        // started.
        GameData.Instance.AddCoins(CoinPurchaseData.GetPurchaseData(purchaseScheme, currentSelectedItem).coinValue);
        string logEvent = string.Empty;

        // Tier 3 also grants a skin, and tier 4 grants a skin and a background. The ids bundle3
        // and bundle4 are accepted as the same packages, and an unmatched id leaves logEvent
        // empty.
        if (currentSelectedItem == "coins_tier1")
        {
            logEvent = "purchase-standard-bundle";
        }
        else if (currentSelectedItem == "coins_tier2")
        {
            logEvent = "purchase-mega-bundle";
        }
        else if (currentSelectedItem == "coins_tier3" || currentSelectedItem == "bundle3")
        {
            GameData.Instance.AddUnlockedSkin(1);
            logEvent = "purchase-premium-package";
        }
        else if (currentSelectedItem == "coins_tier4" || currentSelectedItem == "bundle4")
        {
            GameData.Instance.AddUnlockedSkin(2);
            GameData.Instance.AddUnlockedBackground(1);
            logEvent = "purchase-supreme-package";
        }

        // The Google scheme adds no suffix. Example: tier 2 bought under Globe logs
        // "purchase-mega-bundle-globe".
        if (purchaseScheme == CoinPurchaseData.CoinPurchaseTypes.Globe)
        {
            logEvent += "-globe";
        }
        else if (purchaseScheme == CoinPurchaseData.CoinPurchaseTypes.Smart)
        {
            logEvent += "-smart";
        }


        TSPlugin.Instance.LogEvent(logEvent, false);

        // Cleared after the reward so the id applies only to the purchase that set it.
        currentSelectedItem = string.Empty;
    }

    /// <summary>
    /// Handles when purchase failed.
    /// </summary>
    /// <param name="key"></param>
    private void HandleOnPurchaseFailedEvent(string key)
    {
        // This only reports the error; currentSelectedItem and hasAction are left as they were.
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetOk("An error occured with your transaction!");
    }


    private void OnEnable()
    {
        // Entering the screen resets the flag that OnBack checks. The null check skips this when
        // no ApplicationMain instance exists.
        if (ApplicationMain.Instance != null)
        {
            ApplicationMain.Instance.hasAction = false;
        }

        blackBG.SetActive(GameplayManager.Instance != null);
    }

    public void BuyStandard()
    {
        // The purchase starts only if the user confirms. The four Buy methods differ only in the
        // tier id they pass.
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Do you want to purchase this item?", delegate() 
        {
            StartPurchase("coins_tier1");
        });
    }

    public void BuyMega()
    {
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Do you want to purchase this item?", delegate ()
        {
            StartPurchase("coins_tier2");
        });
    }

    public void BuyPremium()
    {
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Do you want to purchase this item?", delegate ()
        {
            StartPurchase("coins_tier3");
        });
    }

    public void BuySupreme()
    {
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Do you want to purchase this item?", delegate ()
        {
            StartPurchase("coins_tier4");
        });
    }

    public override void OnBack()
    {
        // After any action here, an interstitial plays first, and its callback clears the flag and
        // shows MainMenu in place of the default back behaviour.
        if (ApplicationMain.Instance.hasAction)
            ChartboostHandler.showInterstitial(delegate ()
            {
                ApplicationMain.Instance.hasAction = false;
                UIScreenManager.Instance.Show("MainMenu");
            });
        else
            base.OnBack();
    }
}
