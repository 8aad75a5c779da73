/*
 * Gives the price, price text and coin count for a payment type and a bundle id. The id's position
 * in IDS picks the tier in all three tables, and both cents and centavos are divided by 100 for
 * display.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>The coin bundles for each way of paying; prices are in cents (Google) or centavos (Globe, Smart).</summary>
public static class CoinPurchaseData
{
    public enum CoinPurchaseTypes
    {
        Smart,
        Globe,
        Google
    }

    public class PurchaseData
    {
        public int price;
        public string priceDisplay;
        public int coinValue;
    }

    private static readonly string[] IDS = { "coins_tier1", "coins_tier2", "coins_tier3", "coins_tier4" };
    private static readonly int[] COINS = { 2500, 6000, 20000, 50000 };
    private static readonly int[] GOOGLE_PRICES = { 99, 199, 499, 999 };
    private static readonly int[] PESO_PRICES = { 1000, 2000, 5000, 10000 };

    public static PurchaseData GetPurchaseData(CoinPurchaseTypes type, string id)
    {
        // An id not in IDS gives -1, and the table lookup then throws. Globe with coins_tier2
        // gives 2000, shown as P20.00, for 6000 coins; Google with coins_tier3 gives 499, shown as
        // $4.99.
        int tier = Array.IndexOf(IDS, id);
        bool google = type == CoinPurchaseTypes.Google;
        int price = google ? GOOGLE_PRICES[tier] : PESO_PRICES[tier];
        return new PurchaseData
        {
            price = price,
            priceDisplay = (google ? "$" : "P") + (price / 100f).ToString("0.00", CultureInfo.InvariantCulture),
            coinValue = COINS[tier]
        };
    }

    public static PurchaseData[] GetAllPurchaseData()
    {
        List<PurchaseData> all = new List<PurchaseData>();
        // This makes twelve entries: Smart's four tiers first, then Globe's, then Google's.
        foreach (CoinPurchaseTypes type in Enum.GetValues(typeof(CoinPurchaseTypes)))
        {
            foreach (string id in IDS)
            {
                all.Add(GetPurchaseData(type, id));
            }
        }
        return all.ToArray();
    }
}
