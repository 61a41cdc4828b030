/*
 * Sends gameplay events to Firebase Analytics and, when enabled, to Unity Analytics through static
 * methods that any script can call. Each method first asks valid() whether logging is allowed. It
 * then sends a Firebase event with typed parameters and mirrors it as a Unity custom event built
 * from a dictionary. Firebase calls are wrapped in try/catch so that a logging error does not
 * interrupt gameplay. Start stores the instance and reports a failed license check when it runs.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Analytics;

public class Analytics:MonoBehaviour
{

    public static Analytics instance;

    /// <summary>
    /// Selects which backends each log call reaches. With these values events go only to Firebase,
    /// and every Unity branch is skipped.
    /// </summary>
    static bool firebaseActive = true, googleActive=false,unityActive=false;

    // Start is called before the first frame update
    void Start()
    {
        // Set in Start rather than Awake, so scripts that read instance earlier see null; the
        // static logging methods do not use it.
        instance = this;

        // Logged here without valid(), because valid() returns false whenever LicenseCheckFailed
        // is 1 and would suppress this very event.
        if (SecurePrefs.instance.getInt("LicenseCheckFailed") == 1)
        {
            if (firebaseActive)
            {
                FirebaseAnalytics.LogEvent("License_check_failed");
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("License_check_failed");
            }
        }
    }
    /// <summary>
    /// Logs an event without parameters. A Firebase exception is caught and dropped, so the caller
    /// never sees it.
    /// </summary>
    public static void LogEvent(string name)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(name);
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent(name);
            }
        }

    }
    /// <summary>
    /// Sends e with name as the item name and quant, widened to long, as the quantity; the Unity
    /// event uses the keys name and quantity. For example, LogEvent("Use_Potion", "Rare", 1) gives
    /// the event Use_Potion with item name Rare and quantity 1.
    /// </summary>
    public static void LogEvent(string e,string name, int quant=1)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(e, new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterItemName, name), new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterQuantity, (long)quant));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent(e, new Dictionary<string, object> {
                { "name", name },
             { "quantity", quant }
             });
            }
        }

    }
    /// <summary>
    /// Same as the two-string overload, with category added as the Firebase item category and as a
    /// category key in the Unity dictionary.
    /// </summary>
    public static void LogEvent(string e, string category, string name, int quant = 1)
    {

        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(e, new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterItemName, name),
                    new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterItemCategory, category),
                    new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterQuantity, (long)quant));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent(e, new Dictionary<string, object> {
                { "name", name },
                  { "category", category },
             { "quantity", quant }
             });
            }
        }

    }
    /// <summary>
    /// Reports coins as the value of Firebase's standard earn-virtual-currency event with the
    /// currency name Coins. The gem and PVP-coin methods below differ only in that name and in the
    /// Unity event name.
    /// </summary>
    public static void logEarnCoins(int coins)
    {
        
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Earn_Coins", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }


    }
    /// <summary>
    /// Same event as logEarnCoins with the currency name Gems; the parameter called coins carries
    /// the gem amount.
    /// </summary>
    public static void logEarnGems(int coins)
    {
        
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gems"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Earn_Gems", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }
    }
    /// <summary>
    /// Same earn event with the currency name PVP-Coins.
    /// </summary>
    public static void logEarnPVPCoins(int coins)
    {
        
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency,
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "PVP-Coins"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Earn_PVP_Coins", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }
    }
    /// <summary>
    /// Only the currency name Coins and the amount reach Firebase, as a spend-virtual-currency
    /// event; the Unity event carries the amount under value.
    /// </summary>
    public static void logSpentCoins(string name,int coins)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Coins"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Spent_Coins", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }
    }
    /// <summary>
    /// Spend event with the currency name Gems and the amount as value.
    /// </summary>
    public static void logSpentGems(string name, int coins)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
                       new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "Gems"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Spent_Gems", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }
    }
    /// <summary>
    /// Spend event with the currency name PVP-Coins.
    /// </summary>
    public static void logSpentPVPCoins(string name, int coins)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency,
                       new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, "PVP-Coins"),
                        new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterValue, (long)coins));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Spent_PVP_Coins", new Dictionary<string, object> {
                { "value", coins }
             });
            }
        }
    }
    /// <summary>
    /// Sends a level-up event, with the level cast to long as the level parameter.
    /// </summary>
    public static void LogLevel(int level)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLevelUp,
                   new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterLevel, (long)level));
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Level_Up", new Dictionary<string, object> {
                { "level", level }
             });
            }
        }
    }
    /// <summary>
    /// name is sent as the achievement id of Firebase's unlock-achievement event.
    /// </summary>
    public static void LogAchievement(string name)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement,
                    new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterAchievementId, name)
                    );
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Unlock_Achievement", new Dictionary<string, object> {
                { "name", name }
             });
            }
        }
    }
    /// <summary>
    /// name is sent as the item category of the view-item-list event, not as an item name.
    /// </summary>
    public static void LogViewItemList(string name)
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventViewItemList,
                         new Firebase.Analytics.Parameter(FirebaseAnalytics.ParameterItemCategory, name)
                         );
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("View_Items", new Dictionary<string, object> {
                { "name", name }
             });
            }
        }
    }
    /// <summary>
    /// Firebase receives the passed name as the current screen; the Unity event carries it too.
    /// </summary>
    public static void LogScreen(string screenName)
    {

        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    // Only the screen name is given; the screen class argument is null.
                    FirebaseAnalytics.SetCurrentScreen(screenName, null);
                }
                catch (System.Exception)
                {
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Screen", new Dictionary<string, object> {
                { "name", screenName }
             });
            }
        }
    }
    public static void LogTutorialBegin()
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialBegin);
                }
                catch (System.Exception e)
                {
                    // Unlike the other methods, the tutorial ones print a caught Firebase
                    // exception instead of dropping it silently.
                    print(e.ToString());
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("TutorialBegin");
            }
        }
    }
    public static void LogTutorialComplete()
    {
        if (valid())
        {
            if (firebaseActive)
            {
                try
                {
                    FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventTutorialComplete);
                }
                catch (System.Exception e)
                {
                    print(e.ToString());
                }
            }
            if (unityActive)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("TutorialComplete");
            }
        }
    }

    /// <summary>
    /// Logging is allowed only while premium money reached is at most 2500, money reached is at
    /// most 10000000, the license check has not failed and MultiplayerSocial.instance.isView() is
    /// false. For example, if Money.getReached() returns 10000001, every call except the license
    /// event in Start sends nothing.
    /// </summary>
    static bool valid()
    {
        return PremiumMoney.getReached()<=2500&&Money.getReached()<=10000000&&
            SecurePrefs.instance.getInt("LicenseCheckFailed")!=1 &&!MultiplayerSocial.instance.isView();
    }

    /// <summary>
    /// Forwarded as an "Exception" event with the message as item name; b is only printed.
    /// </summary>
    public static void LogException(string message, bool b = false)
    {
        print("Event Exception: "+message+","+b);
        // Uses the quantity overload, so the event also carries quantity 1 and is dropped whenever
        // valid() is false.
        LogEvent("Exception", message, 1);
    }
}
