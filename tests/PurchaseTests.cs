/*
 * Exercises the coin-purchase flows end to end by driving the UI with scripted steps, then
 * checking labels, visible objects, saved player data and logged events. Two payment paths are
 * covered. One goes through a confirmation screen. The other needs a sign-up that stores an access
 * token and subscriber number before any charge is tried. Each test sets a Paid flag on the plugin
 * class it uses before the purchase click, which picks whether that payment is granted or refused.
 * The last two tests reach the same tiers through the UIScreenManager PurchaseCoins screen, where
 * the payment choice comes from ApppsController.UserChoice.
 */
using Plugins.Implementations.InApp;
using SD.Common;
using Xunit;

public class PurchaseTests : GameTest
{
    /// <summary>
    /// Paths are built by prefixing the screen root; for example PROMPT resolves to
    /// UIScreenTransitionManager/UIGlobePaymentPopUp/UIGlobeSuccessTimedPrompt/label.
    /// </summary>
    private const string OLD = "UIScreenTransitionManager/";
    private const string COINS = OLD + "UIPurchaseCoins/";
    private const string POPUP = OLD + "UIGlobePaymentPopUp/";
    private const string PROMPT = POPUP + "UIGlobeSuccessTimedPrompt/label";

    /// <summary>
    /// Runs the whole registration in order: open the popup, authenticate, then wait 0.2 so the
    /// password step is up, as the sign-up test shows with waitProcess followed by regProcess. The
    /// trailing 0.1 wait lets the register result arrive before the caller asserts. A second call
    /// needs about 2.1 s between, so the first popup has closed.
    /// </summary>
    private static void SignUp(string password)
    {
        Do("click UIScreenTransitionManager BringUpGlobePopUp", "click UIGlobePaymentPopUp Authenticate", "wait 0.2");
        Get<UILabel>(POPUP + "password").text = password;
        Do("click UIGlobePaymentPopUp Register", "wait 0.1");
    }

    [Fact]
    public void AGooglePlayPurchaseIsConfirmedAddsCoinsAndTheThirdTierUnlocksASkinOnce()
    {
        // Set before any click so the billing call made on Confirm is granted; the refused-billing
        // test leaves it unset and gains no coins.
        InAppPlugin.Paid = true;
        Do("click UIScreenTransitionManager BringUpPurchaseCoinsScreen", "click UISelectPaymentMethod PayWithGooglePlay");
        Assert.Equal("$4.99", Label(COINS + "tier3Label"));
        Do("click UIPurchaseCoins ConfirmPurchaseCoinsTier3");
        Assert.True(Up(COINS + "UIConfirmationScreen"));
        Do("click UIConfirmationScreen Confirm");
        Assert.False(Up(COINS + "UIConfirmationScreen"));
        Assert.Equal(20000, Data.CoinsCount);
        Assert.True(Data.IsSkinUnlocked(1));
        Assert.Equal("PURCHASED", Label(COINS + "tier3Label"));
        Assert.Contains("purchase-premium-package", Events);
        // Tier 3 now shows PURCHASED, and buying it again must leave the count at 20000, so the
        // tier sells only once.
        Do("click UIPurchaseCoins PurchaseCoinsTier3");
        Assert.Equal(20000, Data.CoinsCount);
    }

    [Fact]
    public void RefusedBillingACancelledConfirmationAndGlobeWithoutSignUpAddNoCoins()
    {
        // Backing out of the confirmation screen cancels it, and the later direct tier-1 click
        // with Paid unset adds nothing either.
        Do("click UIScreenTransitionManager BringUpPurchaseCoinsScreen", "click UISelectPaymentMethod PayWithGooglePlay", "click UIPurchaseCoins ConfirmPurchaseCoinsTier1", "back");
        Assert.False(Up(COINS + "UIConfirmationScreen"));
        Do("click UIPurchaseCoins PurchaseCoinsTier1");
        Assert.Equal(0, Data.CoinsCount);
        // Without an access token the purchase stops at the authenticate message. After SignUp the
        // charge is tried but fails because GlobeLabs.Paid is not set here, so no transaction is
        // recorded.
        Do("click UISelectPaymentMethod PayWithGlobe", "click UIPurchaseCoins PurchaseCoinsTier2");
        Assert.Equal("P20.00", Label(COINS + "tier2Label"));
        Assert.Equal("Access token not found, please authenticate in the settings menu.", Label(OLD + "UIErrorMessage/label"));
        SignUp("secret");
        Do("click UIPurchaseCoins PurchaseCoinsTier2", "wait 0.1");
        Assert.Equal("An error occured with your transaction!", Label(OLD + "UIErrorMessage/label"));
        Assert.Equal(0, Data.CoinsCount);
        Assert.Empty(GlobeLabs.Transactions);
    }

    [Fact]
    public void CoinOpportunitiesLeadToGooglePricesOrToGlobeSignUpFirst()
    {
        // Globe mode without a token opens the sign-up popup instead of the purchase screen.
        // Setting AccessToken directly skips sign-up, and tier 1 then shows the peso price instead
        // of the dollar one.
        Do("click UIScreenTransitionManager BringUpCoinOpportunitiesScreen", "click UICoinOpportunities GoToPurchaseCoinsScreenGlobeMode");
        Assert.True(Up(OLD + "UIGlobePaymentPopUp"));
        Assert.False(Up(OLD + "UIPurchaseCoins"));
        Do("click UICoinOpportunities GoToPurchaseCoinsScreenGoogleMode");
        Assert.Equal("$0.99", Label(COINS + "tier1Label"));
        Do("back", "set VelrivexGlobe AccessToken token9", "click UICoinOpportunities GoToPurchaseCoinsScreenGlobeMode");
        Assert.Equal("P10.00", Label(COINS + "tier1Label"));
        // Two backs are needed: one closes the purchase screen and one closes coin opportunities.
        Do("back", "back");
        Assert.False(Up(OLD + "UICoinOpportunities"));
    }

    [Fact]
    public void GlobeSignUpGetsATokenAndRegistersThePassword()
    {
        Do("click UIScreenTransitionManager BringUpGlobePopUp", "click UIGlobePaymentPopUp Authenticate");
        // Authenticate first shows the waiting state, and the registration step only appears after
        // the 0.2 s wait.
        Assert.True(Up(POPUP + "waitProcess"));
        Do("wait 0.2");
        Assert.True(Up(POPUP + "regProcess"));
        Assert.Equal("Please enter a password to complete registration.", Label(POPUP + "passwordInstruction"));
        Get<UILabel>(POPUP + "password").text = "secret";
        Do("click UIGlobePaymentPopUp Register", "wait 0.1");
        Assert.Equal("You can now make purchases using your Globe load!", Label(PROMPT));
        // token1 and the subscriber number come from this first sign-up. The success prompt's
        // popup is gone after the 2.1 s wait.
        Assert.Equal("token1", VelrivexGlobe.Instance.AccessToken);
        Assert.Equal("9171234567", VelrivexGlobe.Instance.SubscriberNumber);
        Do("wait 2.1");
        Assert.False(Up(OLD + "UIGlobePaymentPopUp"));
    }

    [Fact]
    public void AKnownSubscriberMustGiveTheSamePassword()
    {
        SignUp("secret");
        Do("wait 2.1");
        // The second sign-up reaches an already registered subscriber, so the instruction text
        // changes and a different password is refused.
        SignUp("wrong");
        Assert.Equal("Subscriber number existing. Please enter your given password.", Label(POPUP + "passwordInstruction"));
        Assert.Equal("Password mismatch!", Label(PROMPT));
    }

    [Fact]
    public void AGlobeChargeAddsTheTiersCoinsAndUnlocksAndRecordsTheTransaction()
    {
        SignUp("secret");
        // Set after SignUp so only the charge is granted. Tier 4 gives 50000 coins, skin 2 and
        // background 1, and records exactly one transaction whose text holds amount=100.
        GlobeLabs.Paid = true;
        Do("click UIScreenTransitionManager BringUpPurchaseCoinsScreen", "click UISelectPaymentMethod PayWithGlobe", "click UIPurchaseCoins PurchaseCoinsTier4", "wait 0.1");
        Assert.Equal(50000, Data.CoinsCount);
        Assert.True(Data.IsSkinUnlocked(2));
        Assert.Contains(1, Data.UnlockedBackgrounds);
        Assert.Contains("purchase-supreme-package-globe", Events);
        Assert.Contains("amount=100", Assert.Single(GlobeLabs.Transactions));
    }

    [Fact]
    public void ThePurchaseCoinsScreenShowsThePickedMethodsPricesAndSellsTheTiers()
    {
        ApppsController.Paid = true;
        // With Globe chosen the standard bundle shows P10.00, the same as tier 1's Globe price on
        // the older screen.
        Do("set ApppsController UserChoice Globe", "click UIScreenManager Show PurchaseCoins");
        Assert.Equal("P10.00", Value("StandardBundlePrice"));
        Assert.Equal("50000", Value("SupremePackageCoins"));
        // Buying needs the dialog's Yes and a 0.1 s wait before the coins land and the premium
        // event is logged.
        Do("click PurchaseCoins BuyPremium", "click MessageDialog Yes", "wait 0.1");
        Assert.Equal(20000, Data.CoinsCount);
        Assert.True(Data.IsSkinUnlocked(1));
        Assert.Contains("purchase-premium-package-globe", Events);
    }

    [Fact]
    public void ACancelledPaymentChoiceShowsNothingAndAFailedPurchaseShowsTheDialog()
    {
        // A cancelled choice leaves the main menu up and never opens the purchase screen.
        Do("set ApppsController UserChoice cancelled", "click UIScreenManager Show PurchaseCoins");
        Assert.True(Up("UIScreenManager/MainMenu"));
        // With Smart chosen and Paid not set, the purchase fails and the error shows in
        // MessageDialog. The prices still match the Globe ones.
        Do("set ApppsController UserChoice Smart", "click UIScreenManager Show PurchaseCoins", "click PurchaseCoins BuyStandard", "click MessageDialog Yes", "wait 0.1");
        Assert.Equal("P10.00", Value("StandardBundlePrice"));
        Assert.Equal("An error occured with your transaction!", Label("UIScreenManager/MessageDialog/messageLabel"));
        Assert.Equal(0, Data.CoinsCount);
        // Two backs close the dialog and the screen, and after the wait the main menu is back.
        Do("back", "back", "wait 0.1");
        Assert.True(Up("UIScreenManager/MainMenu"));
    }
}
