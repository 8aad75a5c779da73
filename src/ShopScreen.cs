/*
 * Spends the player's coins on consumable power-ups, three-level upgrades and equippable skills,
 * all stored in GameData with prices from PowerUpPriceDirectory. A successful purchase deducts
 * coins, updates the matching UI value where one exists, logs an event and sets
 * ApplicationMain.hasAction. OnBack uses that flag to play an interstitial before returning to the
 * main menu. When coins fall short, a dialog offers the PurchaseCoins screen. Skills go through
 * BuyEquipAbility, which buys an unowned skill and toggles equipping for an owned one.
 */
using UnityEngine;

public class ShopScreen : UIScreenManager.UIScreen
{
    /// <summary>
    /// Dark backdrop, active only while a GameplayManager exists.
    /// </summary>
    [SerializeField] GameObject blackBG;

    private void OnEnable()
    {
        // Reset on entry so OnBack plays an interstitial only for actions taken during this visit.
        if (ApplicationMain.Instance != null)
        {
            ApplicationMain.Instance.hasAction = false;
        }

        blackBG.SetActive(GameplayManager.Instance != null);
    }

    public void BuyHeadStart()
    {
        // A balance equal to the price is enough. Example: 500 coins against a price of 500 passes
        // and leaves 0. The power-up is granted before the coins are subtracted.
        if (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.DistanceBoost))
        {
            GameData.Instance.AddStartBoostPowerUp();
            GameData.Instance.SubCoins(PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.DistanceBoost));

            TSPlugin.Instance.LogEvent("purchase-headstart", false);

            ApplicationMain.Instance.hasAction = true;

        }
        else
        {
            ShowNotEnoughCoins();
        }
    }

    public void BuyMultiplierBooster()
    {
        // Same pattern as BuyHeadStart, applied to the score multiplier.
        if (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.MultiplierBoost))
        {
            GameData.Instance.AddScoreBoostPowerUp();
            GameData.Instance.SubCoins(PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.MultiplierBoost));

            TSPlugin.Instance.LogEvent("purchase-multiplier-boost", false);

            ApplicationMain.Instance.hasAction = true;
        }
        else
        {
            ShowNotEnoughCoins();
        }
    }

    public void BuyHeart()
    {
        // The same heart purchase as ReviveScreen.PurchaseHeart, but here it is logged and counted
        // as an action.
        if (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart))
        {
            GameData.Instance.AddHeartPowerUp();
            GameData.Instance.SubCoins(PowerUpPriceDirectory.GetPriceForPowerUp(PowerUpPriceDirectory.PreGamePowerUpType.Heart));

            TSPlugin.Instance.LogEvent("purchase-heart", false);

            ApplicationMain.Instance.hasAction = true;
        }
        else
        {
            ShowNotEnoughCoins();
        }
    }

    public void ItemSpawnerUpgrade()
    {
        // Levels 0 to 2 index the price array. At level 3 the upgrade is maxed, and the
        // short-circuiting && skips the array read. Example: level 1 reads
        // itemSpawnRateUpgradePrice[1].
        if ((GameData.Instance.ItemSpawnRateUpgrade < 3) && (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.itemSpawnRateUpgradePrice[GameData.Instance.ItemSpawnRateUpgrade]))
        {
            // The price is read before UpgradeItemSpawnRate changes the level. Swapping these two
            // calls would charge the next level's price.
            GameData.Instance.SubCoins(PowerUpPriceDirectory.itemSpawnRateUpgradePrice[GameData.Instance.ItemSpawnRateUpgrade]);
            GameData.Instance.UpgradeItemSpawnRate();
            // After the upgrade, the label shows the next level's price, or MAXED OUT once level 3
            // is reached.
            UIDataManager.Instance.ChangeValue("ItemSpawnerUpgradePrice", GameData.Instance.ItemSpawnRateUpgrade < 3 ? PowerUpPriceDirectory.itemSpawnRateUpgradePrice[GameData.Instance.ItemSpawnRateUpgrade].ToString(): "MAXED OUT");

            // The event name ends with the level read after the upgrade.
            TSPlugin.Instance.LogEvent("purchase-item-spawner-upgrade-lvl" + GameData.Instance.ItemSpawnRateUpgrade, false);

            ApplicationMain.Instance.hasAction = true;
        }
        else if (GameData.Instance.ItemSpawnRateUpgrade < 3)
        {
            // Reached only below level 3 without enough coins; at the maximum level a tap does
            // nothing.
            ShowNotEnoughCoins();
        }
    }

    public void AgilaUpgrate()
    {
        // Same three-level pattern as ItemSpawnerUpgrade, using the Agila duration prices and
        // level.
        if ((GameData.Instance.AgilaDurationUpgrade < 3) && (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.agilaDurationUpgradePrice[GameData.Instance.AgilaDurationUpgrade]))
        {
            GameData.Instance.SubCoins(PowerUpPriceDirectory.agilaDurationUpgradePrice[GameData.Instance.AgilaDurationUpgrade]);
            GameData.Instance.UpgradeAgilaDuration();
            UIDataManager.Instance.ChangeValue("AgilaUpgradePrice", GameData.Instance.AgilaDurationUpgrade < 3 ? PowerUpPriceDirectory.agilaDurationUpgradePrice[GameData.Instance.AgilaDurationUpgrade].ToString() : "MAXED OUT");

            TSPlugin.Instance.LogEvent("purchase-agila-upgrade-lvl" + GameData.Instance.AgilaDurationUpgrade, false);

            ApplicationMain.Instance.hasAction = true;
        }
        else if (GameData.Instance.AgilaDurationUpgrade < 3)
        {
            ShowNotEnoughCoins();
        }
    }

    public void ScoreBoosterUpgrade()
    {
        // Same three-level pattern, using the double-score duration prices and level.
        if ((GameData.Instance.DoubleScoreDurationUpgrade < 3) && (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.doubleScoreUpgradePrice[GameData.Instance.DoubleScoreDurationUpgrade]))
        {
            GameData.Instance.SubCoins(PowerUpPriceDirectory.doubleScoreUpgradePrice[GameData.Instance.DoubleScoreDurationUpgrade]);
            GameData.Instance.UpgradeDoubleScoreDuration();
            UIDataManager.Instance.ChangeValue("ScoreBoosterUpgradePrice", GameData.Instance.DoubleScoreDurationUpgrade < 3 ? PowerUpPriceDirectory.doubleScoreUpgradePrice[GameData.Instance.DoubleScoreDurationUpgrade].ToString() : "MAXED OUT");

            TSPlugin.Instance.LogEvent("purchase-2x-upgrade-lvl" + GameData.Instance.DoubleScoreDurationUpgrade, false);

            ApplicationMain.Instance.hasAction = true;
        }
        else if (GameData.Instance.DoubleScoreDurationUpgrade < 3)
        {
            ShowNotEnoughCoins();
        }
    }

    public void PiggyBankUpgrade()
    {
        // Same three-level pattern, using the piggy bank duration prices and level.
        if ((GameData.Instance.PiggyBankDurationUpgrade < 3) && (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.piggyBankUpgradePrice[GameData.Instance.PiggyBankDurationUpgrade]))
        {
            GameData.Instance.SubCoins(PowerUpPriceDirectory.piggyBankUpgradePrice[GameData.Instance.PiggyBankDurationUpgrade]);
            GameData.Instance.UpgradePiggyBankDuration();
            UIDataManager.Instance.ChangeValue("PiggyBankUpgradePrice", GameData.Instance.PiggyBankDurationUpgrade < 3 ? PowerUpPriceDirectory.piggyBankUpgradePrice[GameData.Instance.PiggyBankDurationUpgrade].ToString() : "MAXED OUT");

            TSPlugin.Instance.LogEvent("purchase-piggy-upgrade-lvl" + GameData.Instance.PiggyBankDurationUpgrade, false);

            ApplicationMain.Instance.hasAction = true;
        }
        else if (GameData.Instance.PiggyBankDurationUpgrade < 3)
        {
            ShowNotEnoughCoins();
        }
    }

    public void GravityShoesUpgrade()
    {
        // Same three-level pattern, using the gravity shoes duration prices and level.
        if ((GameData.Instance.GravityShoesDurationUpgrade < 3) && (GameData.Instance.CoinsCount >= PowerUpPriceDirectory.gravityShoesUpgradePrice[GameData.Instance.GravityShoesDurationUpgrade]))
        {
            GameData.Instance.SubCoins(PowerUpPriceDirectory.gravityShoesUpgradePrice[GameData.Instance.GravityShoesDurationUpgrade]);
            GameData.Instance.UpgradeGravityShoesDuration();
            UIDataManager.Instance.ChangeValue("GravityShoesUpgradePrice", GameData.Instance.GravityShoesDurationUpgrade < 3 ? PowerUpPriceDirectory.gravityShoesUpgradePrice[GameData.Instance.GravityShoesDurationUpgrade].ToString() : "MAXED OUT");

            TSPlugin.Instance.LogEvent("purchase-gravity-shoes-upgrade-lvl" + GameData.Instance.GravityShoesDurationUpgrade, false);

            ApplicationMain.Instance.hasAction = true;
        }
        else if (GameData.Instance.GravityShoesDurationUpgrade < 3)
        {
            ShowNotEnoughCoins();
        }
    }

    public void BuyDoubleJump()
    {
        // Method groups are passed so BuyEquipAbility can check ownership and grant the skill
        // without knowing which one it is. The key strings must match those in UpdateSkillEquip.
        BuyEquipAbility("DoubleJump", "DoubleJumpPrice", PowerUpPriceDirectory.DoubleJumpPrice, GameData.Instance.SetDoubleJump, GameData.Instance.HasDoubleJump, "purchase-double-jump");
    }

    public void BuySlowDownTime()
    {
        BuyEquipAbility("SlowTime", "SlowTimePrice", PowerUpPriceDirectory.SlowTimePrice, GameData.Instance.SetSlowTime, GameData.Instance.HasSlowTime, "purchase-slo-mo");
    }

    public void BuyPowerUpExtender()
    {
        BuyEquipAbility("PowerUpExtender", "PowerUpExtenderPrice", PowerUpPriceDirectory.PowerUpExtenderPrice, GameData.Instance.SetPowerUpExtender, GameData.Instance.HasPowerUpExtender, "purchase-powerup-extender");
    }

    public void BuyScoringMachine()
    {
        BuyEquipAbility("ScoringMachine", "ScoringMachinePrice", PowerUpPriceDirectory.ScoringMachinePrice, GameData.Instance.SetScoringMachine, GameData.Instance.HasScoringMachine, "purchase-scoring-machine");
    }

    /// <summary>
    /// abilityKey names the skill for equip state and abilityPriceKey names its UI value. The Func
    /// delegate reports ownership and the Action delegate grants it.
    /// </summary>
    private void BuyEquipAbility(string abilityKey, string abilityPriceKey, int abilityPrice, System.Action setAbilityFunction, System.Func<bool> getAbilityAvailability, string logEvent)
    {

        // A locked-skill character blocks both buying and equipping, and hasAction is not set.
        if (GameData.Instance.IsLockedSkill())
        {
            UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetOk("Current selected character cannot be assigned a skill.");
            return;
        }

        if (!getAbilityAvailability())
        {
            // Buying sets the UI value to "False|EQUIP", meaning owned but not equipped. Buying
            // does not equip the skill; a later tap does.
            if (GameData.Instance.CoinsCount >= abilityPrice)
            {
                GameData.Instance.SubCoins(abilityPrice);
                setAbilityFunction();
                UIDataManager.Instance.ChangeValue(abilityPriceKey, "False|EQUIP");

                TSPlugin.Instance.LogEvent(logEvent, false);
            }
            else
            {
                ShowNotEnoughCoins();
                // Returning here keeps a failed purchase from setting hasAction.
                return;
            }
        }
        else
        {
            // Tapping an owned skill toggles it: if it is equipped, the skill is set to "None";
            // otherwise this skill becomes the current skill.
            if (GameData.Instance.EquipedSkill(abilityKey))
            {
                GameData.Instance.SetSkill("None");
                // UpdateSkillEquip rewrites the labels of every owned skill, not only this one.
                UpdateSkillEquip();
            }
            else
            {
                GameData.Instance.SetSkill(abilityKey);
                UpdateSkillEquip();
            }
        }

        ApplicationMain.Instance.hasAction = true;
    }

    /// <summary>
    /// Each owned skill's UI value becomes "True|UNEQUIP" when equipped and "False|EQUIP"
    /// otherwise. Unowned skills keep their existing value.
    /// </summary>
    private void UpdateSkillEquip()
    {
        if (GameData.Instance.HasSlowTime())
        {
            UIDataManager.Instance.ChangeValue("SlowTimePrice", GameData.Instance.EquipedSkill("SlowTime") ? "True|UNEQUIP" : "False|EQUIP");
        }
        if (GameData.Instance.HasDoubleJump())
        {
            UIDataManager.Instance.ChangeValue("DoubleJumpPrice", GameData.Instance.EquipedSkill("DoubleJump") ? "True|UNEQUIP" : "False|EQUIP");
        }
        if (GameData.Instance.HasPowerUpExtender())
        {
            UIDataManager.Instance.ChangeValue("PowerUpExtenderPrice", GameData.Instance.EquipedSkill("PowerUpExtender") ? "True|UNEQUIP" : "False|EQUIP");
        }
        if (GameData.Instance.HasScoringMachine())
        {
            UIDataManager.Instance.ChangeValue("ScoringMachinePrice", GameData.Instance.EquipedSkill("ScoringMachine") ? "True|UNEQUIP" : "False|EQUIP");
        }
    }

    private void ShowNotEnoughCoins()
    {
        // Shared failure dialog; confirming it opens PurchaseCoins.
        UIScreenManager.Instance.Get<MessageDialogScreen>("MessageDialog").SetYesNo("Not enough coins. Do you want to go to purchase more coins?", delegate ()
        {
            UIScreenManager.Instance.Show("PurchaseCoins");
        });
    }

    public override void OnBack()
    {
        // After any purchase here, an interstitial plays and its callback clears the flag and
        // shows MainMenu.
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
