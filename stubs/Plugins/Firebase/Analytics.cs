// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent anywhere; each call is logged.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public const string EventAppOpen = "app_open";
		public const string EventEarnVirtualCurrency = "earn_virtual_currency";
		public const string EventEcommercePurchase = "ecommerce_purchase";
		public const string EventSpendVirtualCurrency = "spend_virtual_currency";
		public const string EventUnlockAchievement = "unlock_achievement";
		public const string ParameterAchievementId = "achievement_id";
		public const string ParameterCurrency = "currency";
		public const string ParameterItemName = "item_name";
		public const string ParameterLevel = "level";
		public const string ParameterTransactionId = "transaction_id";
		public const string ParameterValue = "value";
		public const string ParameterVirtualCurrencyName = "virtual_currency_name";

		public static void LogEvent(string name, params Parameter[] parameters)
		{
			Debug.Log("[Analytics] " + name + (parameters.Length == 0 ? "" : " " + string.Join(", ", parameters.Select(p => p.ToString()))));
		}

		public static void LogEvent(string name, string parameterName, long parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
		public static void LogEvent(string name, string parameterName, double parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }
		public static void LogEvent(string name, string parameterName, string parameterValue) { LogEvent(name, new Parameter(parameterName, parameterValue)); }

		/// <summary>
		/// The screenClass argument is ignored here and only the name is logged, whereas Firebase
		/// records both the screen name and the screen class.
		/// </summary>
		public static void SetCurrentScreen(string screenName, string screenClass) { Debug.Log("[Analytics] screen " + screenName); }

		public static void SetUserId(string userId) { Debug.Log("[Analytics] user " + userId); }
	}

	public sealed class Parameter
	{
		readonly string name;
		readonly object value;

		public Parameter(string parameterName, string parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, long parameterValue) { name = parameterName; value = parameterValue; }
		public Parameter(string parameterName, double parameterValue) { name = parameterName; value = parameterValue; }

		public override string ToString() { return name + "=" + System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture); }
	}
}
