// Stand-in for Firebase Analytics (Firebase.Analytics): not the real service; each event is printed as one line, "Analytics <event> [name=value ...]".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string text;
        public Parameter(string name, string value) { text = name + "=" + value; }
        public Parameter(string name, long value) { text = name + "=" + value.ToString(CultureInfo.InvariantCulture); }
    }

    public static class FirebaseAnalytics
    {
        public const string EventEarnVirtualCurrency = "earn_virtual_currency", EventSpendVirtualCurrency = "spend_virtual_currency",
            EventLevelUp = "level_up", EventUnlockAchievement = "unlock_achievement", EventViewItemList = "view_item_list",
            EventTutorialBegin = "tutorial_begin", EventTutorialComplete = "tutorial_complete";
        public const string ParameterItemName = "item_name", ParameterItemCategory = "item_category", ParameterQuantity = "quantity",
            ParameterVirtualCurrencyName = "virtual_currency_name", ParameterValue = "value", ParameterLevel = "level",
            ParameterAchievementId = "achievement_id";

        // Stand-in only: every line printed so far, oldest first.
        public static readonly List<string> Logged = new List<string>();
        static FirebaseAnalytics() { Engine.OnReset += Logged.Clear; }

        /// <summary>
        /// Nothing reaches Firebase here, unlike the real LogEvent, which queues the event for
        /// upload. The line is only printed and kept in Logged until Engine's reset.
        /// </summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = string.Join(" ", new[] { "Analytics", name }.Concat(parameters.Select(p => p.text)));
            Logged.Add(line);
            Console.WriteLine(line);
        }

        public static void SetCurrentScreen(string screenName, string screenClass) =>
            LogEvent("screen_view", new Parameter("screen_name", screenName), new Parameter("screen_class", screenClass));
    }
}
