// Stands in for the Prime31 plugins: Flurry analytics (prints events), Google Play billing (answers unpaid) and the review prompt.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        static bool session;
        static FlurryAnalytics() { EngineLoop.onReset += () => session = false; }

        /// <summary>
        /// The API key and the crash-reporting flag are ignored.
        /// </summary>
        public static void startSession(string apiKey, bool enableCrashReporting = false)
        {
            if (session) return;
            session = true;
            EngineLoop.Say("analytics", "session started");
        }

        // events only count once a session started
        public static void logEvent(string eventName, Dictionary<string, string> parameters)
        {
            if (session) EngineLoop.Say("analytics", eventName + string.Concat(parameters.Select(p => " " + p.Key + "=" + p.Value)));
        }
    }

    public class GooglePurchase { public string productId; }
    public class GoogleSkuInfo { public string productId, price; }

    public static class GoogleIABManager
    {
        public static Action billingSupportedEvent;
        public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
        public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
        public static Action<string, int> purchaseFailedEvent;
    }

    public static class GoogleIAB
    {
        static readonly Dictionary<string, string> prices = new Dictionary<string, string> { { "undopurchase", "$0.99" }, { "funlock", "$2.99" } };
        static readonly HashSet<string> paid = new HashSet<string>();   // marked by a test: the next purchase succeeds
        static readonly HashSet<string> owned = new HashSet<string>();  // bought and not consumed

        static GoogleIAB()
        {
            EngineLoop.onReset += () =>
            {
                paid.Clear();
                owned.Clear();
                foreach (var f in typeof(GoogleIABManager).GetFields()) f.SetValue(null, null);
            };
        }

        public static void markBoughtForTest(string productId) { paid.Add(productId); }

        /// <summary>
        /// The public key is ignored, and billing is always reported as supported.
        /// </summary>
        public static void init(string publicKey) { EngineLoop.Later(() => GoogleIABManager.billingSupportedEvent?.Invoke()); }

        public static void queryInventory(string[] skus)
        {
            var purchases = skus.Where(owned.Contains).Select(s => new GooglePurchase { productId = s }).ToList();
            var infos = skus.Where(prices.ContainsKey).Select(s => new GoogleSkuInfo { productId = s, price = prices[s] }).ToList();
            EngineLoop.Later(() => GoogleIABManager.queryInventorySucceededEvent?.Invoke(purchases, infos));
        }

        /// <summary>
        /// Opens no Play purchase dialog. A purchase succeeds only for a SKU marked by
        /// markBoughtForTest, once per mark, and otherwise fails as unpaid.
        /// </summary>
        public static void purchaseProduct(string sku)
        {
            if (paid.Remove(sku))
            {
                owned.Add(sku);
                EngineLoop.Say("store", "purchase of " + sku + " succeeded");
                EngineLoop.Later(() => GoogleIABManager.purchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }));
            }
            else
            {
                EngineLoop.Say("store", "purchase of " + sku + " failed: unpaid");
                EngineLoop.Later(() => GoogleIABManager.purchaseFailedEvent?.Invoke("unpaid", 1));
            }
        }

        public static void consumeProduct(string sku)
        {
            if (owned.Remove(sku)) EngineLoop.Later(() => GoogleIABManager.consumePurchaseSucceededEvent?.Invoke(new GooglePurchase { productId = sku }));
            else EngineLoop.Later(() => GoogleIABManager.consumePurchaseFailedEvent?.Invoke(sku + " is not owned"));
        }
    }

    public static class EtceteraAndroid
    {
        /// <summary>
        /// Prints the title and message instead of showing a review dialog, and the
        /// subsequent-prompts flag is ignored.
        /// </summary>
        public static void askForReviewNow(string title, string message, bool hideDialogForSubsequentPrompts)
        {
            EngineLoop.Say("review", title + ": " + message);
        }
    }
}
