// Stand-in for the billing plugins (not the real stores, and no payment service behind them): InAppPlugin (the store)
// and ApppsController (the newer payment controller). Both answer unpaid; only a test's own call sets Paid.
using System;
using UnityEngine;

namespace Plugins.Implementations.InApp
{
    public class InAppPlugin
    {
        internal static bool Paid;

        public static InAppPlugin Instance { get; private set; }

        internal static void Reset()
        {
            Paid = false;
            Instance = new InAppPlugin();
        }

        public event Action<string> OnPurchaseCompleteEvent;
        public event Action<string> OnPurchaseFailedEvent;

        public void initializeStore()
        {
            Debug.Log("Store initialised");
        }

        public string getBundleIdentifier()
        {
            return "com.example.runner";
        }

        public void beginPurchase(string productId)
        {
            Engine.Later(() =>
            {
                Action<string> answer = Paid ? OnPurchaseCompleteEvent : OnPurchaseFailedEvent;
                if (answer != null)
                {
                    answer(productId);
                }
            });
        }
    }
}

namespace SD.Common
{
    public class ApppsController
    {
        internal static bool Paid;

        /// <summary>The payment method the user picks: "Google", "Globe", "Smart" or "cancelled".</summary>
        public static string UserChoice;

        public static ApppsController Instance { get; private set; }

        internal static void Reset()
        {
            Paid = false;
            UserChoice = "Google";
            Instance = new ApppsController();
        }

        public Action<string> onPaymentSelected;
        public Action<string> onPaymentSelectCancelled;
        public Action<string> onPurchaseCompleted;
        public Action<string> onPurchaseFailed;

        public void SelectPayment()
        {
            string choice = UserChoice;
            Engine.Later(() => Raise(choice == "cancelled" ? onPaymentSelectCancelled : onPaymentSelected, choice));
        }

        public void PurchaseItem(string itemId, int price, string itemName, bool consume)
        {
            Engine.Later(() => Raise(Paid ? onPurchaseCompleted : onPurchaseFailed, itemId));
        }

        private static void Raise(Action<string> handler, string value)
        {
            if (handler != null)
            {
                handler(value);
            }
        }
    }
}
