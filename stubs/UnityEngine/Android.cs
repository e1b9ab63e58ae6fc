// Stands in for Unity's Android bridge and the ad side behind it: init* calls set up ad slots, show* calls print what would be shown, toasts print their text.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        const string Player = "com.unity3d.player.UnityPlayer", Toast = "android.widget.Toast";
        static readonly Dictionary<string, (string init, string what)> shows = new Dictionary<string, (string, string)>
        {
            ["showBanner"] = ("initBanner", "banner"), ["showChap"] = ("initInterstitialAd", "interstitial"),
            ["showFullAds"] = ("initInterstitialAd", "full-screen ad"), ["showSpecAd"] = ("initSpecAd", "special ad"),
            ["showReward"] = ("initRewardVideo", "reward video"),
        };
        static AndroidJavaObject activity;
        readonly string cls;
        string text;
        readonly Dictionary<int, string> slots = new Dictionary<int, string>();

        public AndroidJavaObject(string className, params object[] args) { cls = className; }

        internal static void ResetActivity() => activity = null;
        public void Dispose() { }
        public void Call(string methodName, params object[] args) => Run(methodName, args);
        public T Call<T>(string methodName, params object[] args) => As<T>(Run(methodName, args));
        public void CallStatic(string methodName, params object[] args) => Run(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => As<T>(Run(methodName, args));

        public T GetStatic<T>(string fieldName)
        {
            if (cls == Player && fieldName == "currentActivity") return As<T>(activity ??= new AndroidJavaObject("Activity"));
            if (cls == Toast && fieldName.StartsWith("LENGTH_")) return As<T>(fieldName == "LENGTH_LONG" ? 1 : 0);
            return As<T>(null);
        }

        static T As<T>(object o) => o is T t ? t : typeof(T) == typeof(string) ? (T)(object)"" : default;
        static void Say(string s) => Host.Output?.Invoke(s);

        /// <summary>
        /// Unity forwards every call to the Java object. Here only toasts and the currentActivity
        /// object from GetStatic act on the names below, and any other call returns null, so
        /// Call&lt;T&gt; gives default, or an empty string for string.
        /// </summary>
        object Run(string name, object[] a)
        {
            if (cls == Toast)
            {
                if (name == "makeText") return new AndroidJavaObject(Toast) { text = a[1] + "" };
                if (name == "show") Say("[toast] " + text);
                return null;
            }
            if (this != activity) return null;
            if (name == "login") Say("[ad] login");
            else if (name.StartsWith("init"))
            {
                int slot = Convert.ToInt32(a[2]);
                slots[slot] = name;
                Say("[ad] init " + name + " slot " + slot);
            }
            else if (name == "runOnUiThread") ((AndroidJavaRunnable)a[0])();
            else if (name == "onQuitGame") Application.Quit();
            else if (name == "closeBanner" || name == "jump") Say("[ad] " + name + " " + a[0]);
            else if (shows.TryGetValue(name, out var s))
            {
                int slot = -1;
                foreach (var kv in slots)
                    if (kv.Value == s.init && (name != "showSpecAd" || kv.Key == Convert.ToInt32(a[0]))) { slot = kv.Key; break; }
                Say("[ad] " + name + " (" + s.what + (slot < 0 ? "): no slot set up" : ", slot " + slot + ")"));
                if (name == "showReward")
                    GameObject.Find("SDKManager")?.SendMessage(slot < 0 ? "onAdFailed" : "onAdComplete", slot < 0 ? "no reward video slot" : slot + "");
            }
            return null;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
