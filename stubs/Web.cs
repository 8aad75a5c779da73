// Stand-in for the servers that can't be had here (not the real services): the Globe Labs sign-in page, OAuth and
// charging API, and the game's own web server (dbauth/, redirect/, transaction/). Requests are answered in process.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GlobeLabs
{
    /// <summary>The subscriber who signs in on the web view; settable.</summary>
    public static string SubscriberNumber;

    /// <summary>Where the game's own server answers; the scene points VelrivexGlobe's webServer setting here.</summary>
    public static string GameServer;

    /// <summary>Charges are refused unless a test's own call sets this.</summary>
    internal static bool Paid;

    public static readonly List<string> Transactions = new List<string>();
    private static readonly Dictionary<string, string> codes = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();
    private static readonly Dictionary<string, string> passwords = new Dictionary<string, string>();

    internal static void Reset()
    {
        SubscriberNumber = "9171234567";
        GameServer = "http://localhost/globe/";
        Paid = false;
        Transactions.Clear();
        codes.Clear();
        tokens.Clear();
        passwords.Clear();
    }

    internal static string IssueCode()
    {
        string code = "code" + (codes.Count + 1);
        codes[code] = SubscriberNumber;
        return code;
    }

    /// <summary>The answer's text; an address that nothing here answers gives an empty text, as an unreachable host does.</summary>
    internal static string Answer(string url, Dictionary<string, string> form)
    {
        string subscriber;
        if (url == "http://developer.globelabs.com.ph/oauth/access_token")
        {
            if (form != null && form.ContainsKey("code") && codes.TryGetValue(Uri.UnescapeDataString(form["code"]), out subscriber))
            {
                string token = "token" + (tokens.Count + 1);
                tokens[token] = subscriber;
                return "{\"access_token\":\"" + token + "\",\"subscriber_number\":\"" + subscriber + "\"}";
            }
            return "{\"error\":\"invalid_grant\"}";
        }
        if (GameServer != null && url.StartsWith(GameServer))
        {
            string[] parts = url.Substring(GameServer.Length).Split(new[] { '?' }, 2);
            Dictionary<string, string> query = (parts.Length > 1 ? parts[1] : string.Empty).Split('&')
                .Select(a => a.Split(new[] { '=' }, 2)).Where(a => a.Length == 2).ToDictionary(a => a[0], a => Uri.UnescapeDataString(a[1]));
            switch (parts[0])
            {
                case "dbauth/":
                    return passwords.TryGetValue(query["subscriber_number"], out subscriber) ? subscriber : string.Empty;
                case "redirect/":
                    passwords[query["subscriber_number"]] = query["password"];
                    return "Subscription saved";
                case "transaction/":
                    Transactions.Add(parts[1]);
                    return "Transaction saved";
            }
        }
        Debug.Log("Cannot resolve destination host: " + url);
        return string.Empty;
    }

    /// <summary>The charger's answer goes to the VelrivexGlobe object by SendMessage, as the Android side does.</summary>
    internal static void Charge(string accessToken, string subscriberNumber, float amount, string referenceCode)
    {
        Engine.Later(() =>
        {
            string answer;
            if (!Paid || !tokens.ContainsKey(accessToken))
            {
                answer = "{\"error\":\"Charging failed for " + subscriberNumber + "\"}";
            }
            else
            {
                answer = "{\"amountTransaction\":{\"referenceCode\":\"" + referenceCode + "\",\"paymentAmount\":{\"totalAmountCharged\":\""
                    + amount.ToString(System.Globalization.CultureInfo.InvariantCulture) + "\"}}}";
            }
            GameObject.Find("VelrivexGlobe").SendMessage("PaymentFinish", answer);
        });
    }
}

/// <summary>The in-game browser: shows the Globe sign-in page, where the user signs in and is redirected back.</summary>
public class WebViewPlugin
{
    public static WebViewPlugin Instance { get; private set; }

    internal static void Reset()
    {
        Instance = new WebViewPlugin();
    }

    public Action<string> onReceiveUrl;

    public void ShowWebView(string url, string redirectBase)
    {
        Debug.Log("Web view: " + url);
        Engine.Later(() =>
        {
            if (onReceiveUrl != null)
            {
                onReceiveUrl(redirectBase + "redirect/?code=" + GlobeLabs.IssueCode());
            }
        });
    }
}
