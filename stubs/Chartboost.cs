// Stand-in for the Chartboost ad SDK (not the real SDK, and no ad service behind it): an interstitial is cached while
// the internet is reachable; a cached one is shown and closed by the user, an uncached one fails to load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Chartboost
{
    public static class CBBinding
    {
        private static readonly HashSet<string> cached = new HashSet<string>();

        internal static void Reset()
        {
            cached.Clear();
            CBManager.didCloseInterstitialEvent = null;
            CBManager.didFailToLoadInterstitialEvent = null;
            CBManager.didDismissInterstitialEvent = null;
        }

        public static void init()
        {
            Debug.Log("Chartboost initialised");
        }

        public static void cacheInterstitial(string location)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable)
            {
                cached.Add(location);
            }
        }

        public static bool hasCachedInterstitial(string location)
        {
            return cached.Contains(location);
        }

        public static void showInterstitial(string location)
        {
            Engine.Later(() =>
            {
                if (cached.Remove(location))
                {
                    Debug.Log("Interstitial shown and closed: " + location);
                    Raise(CBManager.didDismissInterstitialEvent, location);
                    Raise(CBManager.didCloseInterstitialEvent, location);
                }
                else
                {
                    Raise(CBManager.didFailToLoadInterstitialEvent, location);
                }
            });
        }

        private static void Raise(Action<string> handler, string location)
        {
            if (handler != null)
            {
                handler(location);
            }
        }
    }

    public static class CBManager
    {
        public static Action<string> didCloseInterstitialEvent;
        public static Action<string> didFailToLoadInterstitialEvent;
        public static Action<string> didDismissInterstitialEvent;
    }
}
