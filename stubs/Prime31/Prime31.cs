// Stand-in for Prime31's Google Play in-app billing plug-in (GoogleIAB) and its event manager. The
// store answers through the manager's next Update, as the plug-in's answers arrive later. It
// answers unpaid; only a test may make it answer paid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GoogleIAB
    {
        public static bool paidForTest; // host only: only a test may set this; purchases then succeed

        private static readonly HashSet<string> products = new HashSet<string>();
        private static readonly HashSet<string> owned = new HashSet<string>();

        public static void init(string publicKey)
        {
            if (GoogleIABManager.instance == null)
            {
                GameObject go = new GameObject("GoogleIABManager");
                UnityEngine.Object.DontDestroyOnLoad(go);
                GoogleIABManager.instance = go.AddComponent<GoogleIABManager>();
            }
        }

        public static void queryInventory(string[] skus)
        {
            products.UnionWith(skus);
        }

        public static void consumeProduct(string sku)
        {
            owned.Remove(sku);
        }

        public static void purchaseProduct(string sku)
        {
            GoogleIABManager manager = GoogleIABManager.instance;
            if (manager == null) { Debug.LogError("GoogleIAB: init was not called"); return; }
            string error = null;
            if (!products.Contains(sku)) { error = "unknown product: " + sku; }
            else if (owned.Contains(sku)) { error = "item already owned: " + sku; }
            else if (!paidForTest) { error = "purchase not paid: " + sku; }
            else { owned.Add(sku); }
            manager.answers.Enqueue(error);
        }
    }

    public class GoogleIABManager : MonoBehaviour
    {
        internal static GoogleIABManager instance;
        internal readonly Queue<string> answers = new Queue<string>(); // null: succeeded, else the error

        public static event Action purchaseSucceededEvent;

        private void Update()
        {
            for (int n = answers.Count; n > 0; n--)
            {
                string error = answers.Dequeue();
                if (error == null) { purchaseSucceededEvent?.Invoke(); }
                else { Debug.Log("GoogleIAB: " + error); }
            }
        }

        // The plug-in goes with the scene: handlers of destroyed scripts do not stay subscribed.
        private void OnDestroy()
        {
            purchaseSucceededEvent = null;
        }
    }
}

namespace P31.Serializers
{
    // Only so that titleMgr's `using P31.Serializers;` resolves; src uses nothing of it.
    public static class StandIn { }
}
