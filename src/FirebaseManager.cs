/*
 * Connects the game to Firebase: startup checks, anonymous sign-in, user-scoped Realtime Database
 * paths, and Analytics events. At load, Initialize starts a coroutine that subscribes to the
 * server_info node and waits for that node's version check to move fetchState out of Fetching. It
 * then either stops startup with alerts or signs in anonymously. Sign-in stores the user that
 * userID and GetReference depend on, and keeps a presence flag under connected/. Most other
 * methods turn game actions into Analytics events, with some also sent to the Adbrix plugin;
 * AnalyticsCustomEvents holds event names and ItemGetPath supplies the tag for where an item came
 * from.
 */
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using Firebase.Analytics;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using IgaworksUnityAOS;

public static class FirebaseManager
{
    /// <summary>
    /// Progress of the server_info check that InitializeCoroutine polls: Fetching until the first
    /// snapshot is handled, Popup while an update dialog waits for the player, Success lets sign-in
    /// go ahead, and Failure ends startup with alerts.
    /// </summary>
    public enum FetchingState
    {
        Fetching,
        Popup,
        Success,
        Failure,
    }

    /// <summary>
    /// Set once in Initialize from FirebaseAuth.DefaultInstance; SignInAnonymous and SignOut read
    /// it, so they need Initialize to have got past that assignment.
    /// </summary>
    private static FirebaseAuth auth { get; set; }
    /// <summary>
    /// Filled only by a completed anonymous sign-in and left null until then; SignOut does not
    /// reset it.
    /// </summary>
    private static FirebaseUser user { get; set; }

    /// <summary>
    /// Starts as Fetching, the enum's first member and so its default value; written by the
    /// server_info handler and by the timeout in InitializeCoroutine.
    /// </summary>
    public static FetchingState fetchState { get; private set; }

    /// <summary>
    /// Needs a signed-in user: before sign-in completes, user is null and reading this throws.
    /// </summary>
    public static string userID { get { return user.UserId; } }

    public static bool signedIn { get { return user != null; } }
    /// <summary>
    /// Mirrors the database's .info/connected flag through the handler registered after sign-in;
    /// stays false before that.
    /// </summary>
    public static bool connected { get; private set; }

    /// <summary>
    /// Read from server_info/alive on every snapshot; the cast requires that node to hold a
    /// boolean.
    /// </summary>
    public static bool isServerAlive { get; private set; }
    /// <summary>
    /// Latest snapshot of the server_info node, replaced each time that node changes.
    /// </summary>
    public static DataSnapshot serverInfo { get; private set; }

    /// <summary>
    /// Unity calls this static method before the first scene loads. Because a static class cannot
    /// run coroutines, the method borrows a LoadingManager found in the scene.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Initialize()
    {
        // If getting the auth instance or starting the coroutine throws, the catch branch shows
        // the remote_record_google_play_service alert instead.
        try
        {
            auth = FirebaseAuth.DefaultInstance;
            // The coroutine runs on the LoadingManager object, so it stops if that object is
            // destroyed.
            GameObject.FindObjectOfType<LoadingManager>().StartCoroutine(InitializeCoroutine());
        }
        catch (Exception)
        {
            GameObject.FindObjectOfType<LoadingManager>().StartCoroutine(ErrorGoogleNotify());
        }
    }

    /// <summary>
    /// Waits 7 seconds, then shows an alert whose only callback quits the application.
    /// </summary>
    private static System.Collections.IEnumerator ErrorGoogleNotify()
    {
        // Realtime wait, so a changed Time.timeScale does not stretch or shrink the delay.
        yield return new WaitForSecondsRealtime(7f);

        UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (int r) =>
        {
            Application.Quit();
        },
                UIStringKey.remote_record_google_play_service, UIStringKey.quit);
    }

    /// <summary>
    /// Runs startup in a fixed order: subscribe to server_info, wait for the version check, stop on
    /// failure, wait out any update dialog, then sign in.
    /// </summary>
    static System.Collections.IEnumerator InitializeCoroutine()
    {
        // This only subscribes; fetchState changes later when the first snapshot reaches the
        // handler, which is why the loop below polls.
        FetchServerInfo();

        // The deadline is checked against Time.time, which counts seconds since the game started,
        // not since this line. For example, if this runs at 3 s, the loop gives up at about 10 s,
        // after 7 s of waiting.
        var timeOut = 10f;
        while (fetchState == FetchingState.Fetching)
        {
            // Yields before checking, so the test runs once per frame.
            yield return null;

            // Setting Failure ends the loop. A snapshot that arrives later still runs the handler,
            // but this coroutine has already moved on.
            if (Time.time > timeOut)
                fetchState = FetchingState.Failure;
        }

        // On failure, two alerts chain together: confirming the internet request opens a second
        // alert whose callback quits, so startup has no retry.
        if (fetchState == FetchingState.Failure)
        {
            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform,
                        result =>
                        {
                            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (int r) =>
                            {
                                Application.Quit();
                            },
                                    UIStringKey.remote_record_google_play_service, UIStringKey.quit);
                        },
                        UIStringKey.remote_record_request_internet, UIStringKey.confirm);
            // Ends the coroutine without signing in.
            yield break;
        }

        // Holds while an update dialog is open. Dismissing the optional update sets Success and
        // releases this wait; the forced-update dialog kills the process, so the wait never ends
        // on that path.
        yield return new WaitWhile(() => fetchState == FetchingState.Popup);

        // Sign-in happens only after the version check has ended in Success.
        SignInAnonymous();
    }

    /// <summary>
    /// Registers one ValueChanged handler on server_info that records server state and decides
    /// fetchState from the installed version.
    /// </summary>
    static void FetchServerInfo()
    {
		void RegisterServerChangedHandler()
		{
            // ValueChanged fires once with the current value and again on every later change, so
            // this check reruns whenever server_info changes, even after startup. The handler is
            // never removed.
            FirebaseDatabase.DefaultInstance.GetReference("server_info").ValueChanged += (Sender, e) =>
			{
				serverInfo = e.Snapshot;
				isServerAlive = (bool)serverInfo.Child("alive").Value;

				// Version string of the installed build, compared against the last and min strings
				// stored under versions/android.
				var installed = Application.version;
				var versionsDB = serverInfo.Child("versions/android");
				var lastVer = (string)versionsDB.Child("last").Value;
				var minimumVer = (string)versionsDB.Child("min").Value;

				// The minimum version is tested before the latest, so when both comparisons are
				// positive, the forced path wins.
				if (GameUtils.compareVersion(minimumVer, installed) > 0)		// 이상인 버전이 존재할 경우(true일 경우)
				{
					// SUCCESS/FAILURE 결정 불가하므로 POPUP
					fetchState = FetchingState.Popup;

					// Forced-update alert: a result of 1 opens the store page, and on every result
					// the process is then killed.
					UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform,
						result =>
						{
							if (result == 1)
							{
								// Opening the store does not stop the Kill call below from
								// running.
								UnityEngine.Application.OpenURL("market://details?id=net.valletra.royalcats");
							}
							// Ends the app immediately on both choices; fetchState stays Popup, so
							// startup never continues.
							Process.GetCurrentProcess().Kill();
						},
						UIStringKey.remote_record_new_version_force, UIStringKey.quit, UIStringKey.update);
				}
				else if (GameUtils.compareVersion(lastVer, installed) > 0)		// 이상인 버전이 존재할 경우(true일 경우)
				{
					// SUCCESS/FAILURE 결정 불가하므로 POPUP
					fetchState = FetchingState.Popup;

					// Optional-update alert: choosing update opens the store but leaves fetchState
					// at Popup, so startup keeps waiting. Any other result sets Success and lets
					// sign-in proceed.
					UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform,
						result =>
						{
							if (result == 1)
							{
								UnityEngine.Application.OpenURL("market://details?id=net.valletra.royalcats");
							}
							else
							{
								fetchState = FetchingState.Success;
							}
						},
						UIStringKey.remote_record_new_version, UIStringKey.confirm, UIStringKey.update);
				}
				else
				{
					// No update is needed, so startup can continue to sign-in.
					fetchState = FetchingState.Success;
				}
			};
        }

		// The local function is called right away, so the subscription exists once FetchServerInfo
		// returns.
		RegisterServerChangedHandler();
    }

    /// <summary>
    /// Starts anonymous sign-in; on success it stores the user, tags Analytics with the user id,
    /// and keeps a presence flag in the database.
    /// </summary>
    public static void SignInAnonymous()
    {
        auth.SignInAnonymouslyAsync().ContinueWith(task =>
        {
            // Canceled and faulted sign-ins only log and return, so user stays null and no
            // presence handler is registered.
            if (task.IsCanceled)
            {
                UnityEngine.Debug.LogError("Firebase - SignInAnonymouslyAsync was canceled.");
                return;
            }

            if (task.IsFaulted)
            {
                UnityEngine.Debug.LogError($"Firebase - SignInAnonymouslyAsync encountered an error: {task.Exception}");
                return;
            }

            // IsCompleted is also true for canceled and faulted tasks, but those cases returned
            // above, so here it means success.
            if (task.IsCompleted)
            {
                // Stored before the presence handler is registered, because that handler builds
                // paths from userID.
                user = task.Result;
                UnityEngine.Debug.LogFormat("Firebase - {0} ({1})", task.Result.DisplayName, task.Result.UserId);

                // Links later Analytics events to the Firebase user id.
                FirebaseAnalytics.SetUserId(task.Result.UserId);
            }

            // .info/connected is the database client's own connection flag; this handler runs on
            // the initial value and on every connect or disconnect.
            AddHandlerForPath(".info/connected", (DataSnapshot snapshot) =>
            {
                connected = (bool)snapshot.Value;

                if (connected == true)
                {
                    // Asks the server to delete connected/<uid> when this connection drops, then
                    // writes true. This is repeated on each reconnect, so the flag is set again
                    // along with a fresh removal request.
                    FirebaseDatabase.DefaultInstance.GetReference("connected/" + userID).OnDisconnect().RemoveValue();
                    FirebaseDatabase.DefaultInstance.GetReference("connected/" + userID).SetValueAsync(true);
                }
            });
        });
    }

    /// <summary>
    /// Does nothing when auth has no current user. The cached user field is not cleared, so
    /// signedIn and userID still report the earlier user.
    /// </summary>
    public static void SignOut()
    {
        if (auth.CurrentUser == null)
            return;

        auth.SignOut();
        UnityEngine.Debug.Log("Firebase - Sign out");
    }

    /// <summary>
    /// Builds prePath/&lt;uid&gt; or prePath/&lt;uid&gt;/postPath. For example,
    /// GetReference("users", "inventory") gives users/&lt;uid&gt;/inventory. This needs a signed-in
    /// user because it reads userID.
    /// </summary>
    public static DatabaseReference GetReference(string prePath, string postPath = null)
    {
        if (postPath == null)
            return FirebaseDatabase.DefaultInstance.GetReference(prePath + "/" + userID);
        else
            return FirebaseDatabase.DefaultInstance.GetReference(prePath + "/" + userID + "/" + postPath);
    }


    #region Request 루트 DB

    /// <summary>
    /// Scopes path under requests/&lt;uid&gt;/.
    /// </summary>
    public static DatabaseReference GetRequestReference(string path)
    {
        return GetReference("requests", path);
    }

    #endregion


    #region Users루트 DB

    /// <summary>
    /// Scopes path under users/&lt;uid&gt;/.
    /// </summary>
    public static DatabaseReference GetUserReference(string path)
    {
        return GetReference("users", path);
    }

    #endregion


    /// <summary>
    /// Subscribes action to every value of path, including the first one. The handler is an
    /// anonymous lambda kept for the rest of the session, and this class never removes it.
    /// </summary>
    public static void AddHandlerForPath(string path, Action<DataSnapshot> action)
    {
        FirebaseDatabase.DefaultInstance.GetReference(path).ValueChanged += (Sender, e) =>
            {
                action.Invoke(e.Snapshot);
            };
    }

    public static void SetScreen(string screenName)
    {
        // Sends screenName with a null screen class.
        FirebaseAnalytics.SetCurrentScreen(screenName, null);
    }

    public static void LogEvent(string eventName)
    {
        FirebaseAnalytics.LogEvent(eventName);
    }

    public static void LogEventAppOpen()
    {
        // Logs the standard app-open event with no parameters.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventAppOpen);
    }

    /// <summary>
    /// Checks the product's shop entry by product id; only an exact "cash" priceKind is logged, and
    /// every other kind returns before any event is sent.
    /// </summary>
    public static void LogEventInAppPurchase(Product product)
    {
        //캐시 결제가 아닐 경우 인앱 결제 이벤트로 로그를 남기지 않는다.
        if (IDatabase<ItemDatabase>.inst.GetShopInfo(product.definition.id).priceKind != "cash")
            return;

        // Sends the standard purchase event with currency code, localized price converted from
        // decimal to double, product id, and transaction id.
        FirebaseAnalytics.LogEvent(
            FirebaseAnalytics.EventEcommercePurchase,
            new Parameter(FirebaseAnalytics.ParameterCurrency,
                product.metadata.isoCurrencyCode),
            new Parameter(FirebaseAnalytics.ParameterValue,
                (double)product.metadata.localizedPrice),
            new Parameter("product_id",
                product.definition.id),
            new Parameter(FirebaseAnalytics.ParameterTransactionId,
                product.transactionID));

        // Sends the same purchase to Adbrix, passing the product id in two argument positions, a
        // quantity of 1, and an empty final string.
        IgaworksUnityPluginAOS.Adbrix.purchase(product.transactionID,
                product.definition.id,
                product.definition.id,
                (double)product.metadata.localizedPrice,
                1,
                product.metadata.isoCurrencyCode,
                string.Empty);
    }

    public static void LogEventPlayerLevelUp(UserRecord record)
    {
        // Every level-up logs the level and total play hours.
        FirebaseAnalytics.LogEvent("player_level_up", new Parameter[]
        {
            new Parameter(FirebaseAnalytics.ParameterLevel,
                (int)record.level),
            new Parameter("total_play_hours",
                (double)record.totalPlayHours)
        });

        // Adds a milestone event every 50 levels: level 100 also logs achieve_player_level_100,
        // while level 75 logs only the plain level-up.
        if (((int)record.level) % 50 == 0)
        {
            FirebaseAnalytics.LogEvent(AnalyticsCustomEvents.AchievePlayerLevel((int)record.level),
                "total_play_hours", (double)record.totalPlayHours);
        }
    }

    public static void LogEventSocietyLevelUp(int lv)
    {
        // Reads total play hours from the user record at call time, not from an argument.
        FirebaseAnalytics.LogEvent("society_level_up", new Parameter[]
        {
            new Parameter(FirebaseAnalytics.ParameterLevel,
                lv),
            new Parameter("total_play_hours",
                (double)IDatabase<UserDatabase>.inst.record.totalPlayHours)
        });

        // Adds a milestone event every 5 society levels, so 10 and 15 log one and 12 does not; the
        // event name comes from AnalyticsCustomEvents.AchieveSocietyLevel.
        if ((lv % 5) == 0)
        {
            FirebaseAnalytics.LogEvent(AnalyticsCustomEvents.AchieveSocietyLevel(lv),
                "total_play_hours", (double)IDatabase<UserDatabase>.inst.record.totalPlayHours);
        }
    }

    /// <summary>
    /// Unlike the other get_* helpers, this one takes no value, so the get_interior event has no
    /// value parameter.
    /// </summary>
    private static void LogEventGetInterior(string interiorName,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        // The fixed parameters come first, and any caller extras are appended after them.
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterItemName, interiorName),
            new Parameter("item_get_path", getPath)
        };
        // Extras are appended only when JUtility.IsNullOrEmpty reports some, so passing none still
        // gives a valid parameter list.
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent("get_interior", customEventParams.ToArray());
    }

    private static void LogEventEarnVirtualCurrency(MoneyKind currencyKind,
        double val,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        // The currency is named by the MoneyKind enum's name, and the amount is sent as a double.
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currencyKind.ToString()),
            new Parameter(FirebaseAnalytics.ParameterValue, val),
            new Parameter("item_get_path", getPath)
        };
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventEarnVirtualCurrency, customEventParams.ToArray());
    }

    private static void LogEventGetTotem(string totemName,
        double val,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        // The totem name goes in the virtual-currency-name parameter, matching how currency
        // earnings are logged.
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, totemName),
            new Parameter(FirebaseAnalytics.ParameterValue, val),
            new Parameter("item_get_path", getPath)
        };
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent("get_totem", customEventParams.ToArray());
    }

    private static void LogEventGetSnack(string snackName,
        double val,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        // Same layout as the totem event, but under the get_snack name.
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, snackName),
            new Parameter(FirebaseAnalytics.ParameterValue, val),
            new Parameter("item_get_path", getPath)
        };
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent("get_snack", customEventParams.ToArray());
    }

    private static void LogEventGetItem(string itemName,
        double val,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        // Uses the item-name parameter rather than virtual-currency name, plus value and get path.
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterItemName, itemName),
            new Parameter(FirebaseAnalytics.ParameterValue, val),
            new Parameter("item_get_path", getPath)
        };
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent("get_item", customEventParams.ToArray());
    }

    /// <summary>
    /// Sends the item to the get_* helper that matches itemKind.
    /// </summary>
    public static void LogEventGetObject(ItemKind itemKind,
        string key,
        double val,
        ItemGetPath getPath,
        params Parameter[] customParams)
    {
        switch (itemKind)
        {
            case ItemKind.Money:
                // key must parse to a MoneyKind member through JUtility.ToEnum.
                FirebaseManager.LogEventEarnVirtualCurrency(
                    VelvoMex.JUtility.ToEnum<MoneyKind>(key),
                    val,
                    getPath,
                    customParams);
                break;
            case ItemKind.Interior:
                // Interiors have no amount, so val is dropped here.
                FirebaseManager.LogEventGetInterior(
                    key,
                    getPath,
                    customParams);
                break;
            case ItemKind.Snack:
                FirebaseManager.LogEventGetSnack(
                    key,
                    val,
                    getPath,
                    customParams);
                break;
            case ItemKind.Totem:
                FirebaseManager.LogEventGetTotem(
                    key,
                    val,
                    getPath,
                    customParams);
                break;
            case ItemKind.Item:
                FirebaseManager.LogEventGetItem(
                    key,
                    val,
                    getPath,
                    customParams);
                break;
            default:
                // Kinds not listed above log an error and send no Analytics event.
                UnityEngine.Debug.LogError("Firebase Analytics : ??? - " + itemKind.ToString());
                break;
        }
    }

    /// <summary>
    /// Mirror of the earn event, tagged with item_use_path instead of item_get_path.
    /// </summary>
    public static void LogEventSpendVirtualCurrency(MoneyKind currencyKind, double val,
        VirtualCurrencySpendingPoint usePath, params Parameter[] customParams)
    {
        List<Parameter> customEventParams = new List<Parameter>()
        {
            new Parameter(FirebaseAnalytics.ParameterVirtualCurrencyName, currencyKind.ToString()),
            new Parameter(FirebaseAnalytics.ParameterValue, val),
            new Parameter("item_use_path", usePath)
        };
        if (!VelvoMex.JUtility.IsNullOrEmpty(customParams))
        {
            customEventParams.AddRange(customParams);
        }
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventSpendVirtualCurrency, customEventParams.ToArray());
    }

    public static void LogEventPlaceInterior(string interiorName)
    {
        // Single-parameter events like this one use the name/value overload of LogEvent.
        FirebaseAnalytics.LogEvent("place_interior", FirebaseAnalytics.ParameterItemName, interiorName);
    }

    public static void LogEventRemoveInterior(string interiorName)
    {
        FirebaseAnalytics.LogEvent("remove_interior", FirebaseAnalytics.ParameterItemName, interiorName);
    }

    public static void LogEventBuyToy(string toyName)
    {
        FirebaseAnalytics.LogEvent("buy_toy", FirebaseAnalytics.ParameterItemName, toyName);
    }

    public static void LogEventUpgradeToy(string toyName, int lv)
    {
        // Records the toy's name and its new level.
        FirebaseAnalytics.LogEvent("upgrade_toy", new[] {
            new Parameter(FirebaseAnalytics.ParameterItemName, toyName),
            new Parameter(FirebaseAnalytics.ParameterLevel, lv)
        });
    }

    public static void LogEventUpgradeMastery(MasteryKind masteryKind, int lv)
    {
        // The mastery is identified by its enum name under mastery_name.
        FirebaseAnalytics.LogEvent("upgrade_mastery", new[] {
            new Parameter("mastery_name", masteryKind.ToString()),
            new Parameter(FirebaseAnalytics.ParameterLevel, lv)
        });
    }

    public static void LogEventBuyBaseCamp(string baseCampName)
    {
        FirebaseAnalytics.LogEvent("buy_base_camp", "base_camp_name", baseCampName);
    }

    public static void LogEventMoveToOtherBaseCamp(string moveInBaseCampName, string moveOutBaseCampName)
    {
        // Both camp names are sent so the move's source and target appear in one event.
        FirebaseAnalytics.LogEvent("move_to_other_base_camp", new[] {
            new Parameter("move_in_base_camp_name", moveInBaseCampName),
            new Parameter("move_out_base_camp_name", moveOutBaseCampName)
        });
    }

    public static void LogEventUseSnack(SnackKind snackKind)
    {
        FirebaseAnalytics.LogEvent("use_snack", FirebaseAnalytics.ParameterItemName, snackKind.ToString());
    }

    public static void LogEventExtendTotemSlot(int totemSlotCount)
    {
        // Sends the slot count as an integer.
        FirebaseAnalytics.LogEvent("extend_totem_slot", "slot_count", totemSlotCount);
    }

    public static void LogEventPlaceTotem(string totemName, int totemCnt)
    {
        // The totem count goes in the standard value parameter.
        FirebaseAnalytics.LogEvent("place_totem", new[] {
            new Parameter(FirebaseAnalytics.ParameterItemName, totemName),
            new Parameter(FirebaseAnalytics.ParameterValue, totemCnt)
        });
    }

    public static void LogEventRemoveTotem(string totemName, int totemCnt)
    {
        FirebaseAnalytics.LogEvent("remove_totem", new[] {
            new Parameter(FirebaseAnalytics.ParameterItemName, totemName),
            new Parameter(FirebaseAnalytics.ParameterValue, totemCnt)
        });
    }

    public static void LogEventUseGoods(string goodsName)
    {
        FirebaseAnalytics.LogEvent("use_goods", FirebaseAnalytics.ParameterItemName, goodsName);
    }

    public static void LogEventUseFertilizer(FlowerStep flowerStep)
    {
        // The FlowerStep enum name is sent as catnip_step.
        FirebaseAnalytics.LogEvent("use_fertilizer", "catnip_step", flowerStep.ToString());
    }

    /// <summary>
    /// 고양이 자동/수동 조사 성공이벤트 발생 함수
    /// </summary>
    /// <param name="autoResearch">자동 조사 여부</param>
    /// <param name="catGrade">고양이 등급</param>
    /// <param name="catName">고양이 이름</param>
    public static void LogEventResearchCatResult(bool success,
        bool autoResearch, bool firstResearch, CatGrade catGrade, string catName, int catLv = 0)
    {
        // Collects the player's current state once, so the success or failure event and the
        // first-success event carry the same values.
        int playerLv = IDatabase<UserDatabase>.inst.GetUserLevel();
        string toyKeyAndLevel = IDatabase<UserDatabase>.inst.GetCurrentToyKey();
        // Active snacks are looked up at the current UTC time in ticks.
        List<SnackKind> llActiveSnacks = IDatabase<UserDatabase>.inst.GetActiveSnacks(TimeManager.inst.utcNow.Ticks);
        List<CampTotemData> llActiveTotem = CampManager.inst.GetUseTotemAll();
        string snackInfoData = null;
        string totemInfoData = null;

        // With no equipped toy this becomes "none"; otherwise key and level are joined, for
        // example key "ball" at level 3 gives "ball/3".
        if (string.IsNullOrEmpty(toyKeyAndLevel))
            toyKeyAndLevel = "none";
        else
            toyKeyAndLevel = $"{toyKeyAndLevel}/{IDatabase<UserDatabase>.inst.GetCurrentToyLevel()}";

        // One builder is reused for the snack list and then the totem list.
        StringBuilder strBuilder = new StringBuilder();

        // An empty or null list is written as "none". Otherwise entries are joined with '/', with
        // no separator after the last one: snacks A, B, C give "A/B/C".
        if (VelvoMex.JUtility.IsNullOrEmpty(llActiveSnacks))
            strBuilder.Append("none");
        else
        {
            for (int i = 0; i < llActiveSnacks.Count; ++i)
            {
                strBuilder.Append(llActiveSnacks[i]);

                if (i != (llActiveSnacks.Count - 1))
                    strBuilder.Append('/');
            }
        }
        snackInfoData = strBuilder.ToString();
        // Clears the builder before the totem list is built.
        strBuilder.Length = 0;

        if (VelvoMex.JUtility.IsNullOrEmpty(llActiveTotem))
            strBuilder.Append("none");
        else
        {
            for (int i = 0; i < llActiveTotem.Count; ++i)
            {
                // Each totem is appended through its string form.
                strBuilder.Append(llActiveTotem[i]);

                if (i != (llActiveTotem.Count - 1))
                    strBuilder.Append('/');
            }
        }
        totemInfoData = strBuilder.ToString();

        // Success and failure share one parameter set; only the event name depends on success.
        FirebaseAnalytics.LogEvent((success) ? "research_cat_success" : "research_cat_failure", new Parameter[] {
            new Parameter("auto_research",
                autoResearch.ToString()),
            new Parameter("cat_grade",
                catGrade.ToString()),
            new Parameter("cat_name",
                catName),
            new Parameter("cat_level",
                catLv),
            new Parameter("player_level",
                playerLv),
            new Parameter("equip_toy",
                toyKeyAndLevel),
            new Parameter("active_snacks",
                snackInfoData),
            new Parameter("active_totems",
                totemInfoData),
        });

        // A first successful research also logs a separate event; it drops auto_research and adds
        // total play hours.
        if (success && firstResearch)
        {
            FirebaseAnalytics.LogEvent("research_cat_first_success", new Parameter[] {
                new Parameter("cat_grade",
                    catGrade.ToString()),
                new Parameter("cat_name",
                    catName),
                new Parameter("cat_level",
                    catLv),
                new Parameter("player_level",
                    playerLv),
                new Parameter("equip_toy",
                    toyKeyAndLevel),
                new Parameter("active_snacks",
                    snackInfoData),
                new Parameter("active_totems",
                    totemInfoData),
                new Parameter("total_play_hours",
                    (double)IDatabase<UserDatabase>.inst.record.totalPlayHours)
            });
        }
    }

    public static void LogEventQuestComplete(QuestDatabase.QuestInfo questInfo)
    {
        // A completed quest goes to Firebase and to Adbrix retention. Only main quests, not
        // sub-quests, also get a first-time-experience event whose name includes the quest key.
        FirebaseAnalytics.LogEvent("quest_complete", "quest_name", questInfo.key);
        IgaworksUnityPluginAOS.Adbrix.retention("quest_complete", questInfo.key);
        if (!questInfo.isSubQuest)
            IgaworksUnityPluginAOS.Adbrix.firstTimeExperience($"quest_complete_{questInfo.key}");
    }

    public static void LogEventQuestGiveUp(QuestDatabase.QuestInfo questInfo)
    {
        // Records only the quest key, with no Adbrix call.
        FirebaseAnalytics.LogEvent("quest_give_up", "quest_name", questInfo.key);
    }

    public static void LogEventAchievementComplete(string achID)
    {
        // The achievement level is read from AchievementDatabase when this runs, so call it after
        // the level has been updated.
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventUnlockAchievement,
            new Parameter(FirebaseAnalytics.ParameterAchievementId, achID),
            new Parameter(FirebaseAnalytics.ParameterLevel,
                IDatabase<AchievementDatabase>.inst.GetLevel(achID)));
        // Adbrix retention reuses the standard unlock-achievement event name, with the achievement
        // id.
        IgaworksUnityPluginAOS.Adbrix.retention(FirebaseAnalytics.EventUnlockAchievement, achID);
    }
}

/// <summary>
/// Lists the event names and their parameters. FirebaseManager writes most of these strings as
/// literals, so renaming an event means changing both places.
/// </summary>
public static class AnalyticsCustomEvents
{
    public const string GET_INTERIOR = "get_interior";                              //Parameters : ItemName, ItemGetPath
    public const string GET_TOTEM = "get_totem";                                    //Paramenters : Name, Value, getPath
    public const string GET_SNACK = "get_snack";                                    //Paramenters : Item-Name, Value, getPath
    public const string GET_ITEM = "get_item";                                      //Paramenters : Item-Name, Value, getPath
    public const string PLACE_INTERIOR = "place_interior";                          //Parameters : ItemName
    public const string REMOVE_INTERIOR = "remove_interior";                        //Parameters : ItemName
    public const string BUY_TOY = "buy_toy";                                        //Parameters : ItemName
    public const string UPGRADE_TOY = "upgrade_toy";                                //Paramenters : Name, Lv
    public const string UPGRADE_MASTERY = "upgrade_mastery";                        //Parameters : Name, Lv
    public const string BUY_BASE_CAMP = "buy_base_camp";                            //Parameters : BaseCampName
    public const string MOVE_TO_OTHER_BASE_CAMP = "move_to_other_base_camp";        //Parameters : MouveIn, MoveOut
    public const string USE_SNACK = "use_snack";                                    //Paramenters : Item Name
    public const string EXTEND_TOTEM_SLOT = "extend_totem_slot";                    //Parameters : SlotCount
    public const string PLACE_TOTEM = "place_totem";                                //Parameters : Item Name, Item Value
    public const string REMOVE_TOTEM = "remove_totem";                              //Parameters : Item_Name, Item Value
    public const string USE_GOODS = "use_goods";                                    //Parameters : Item Name
    public const string USE_FERTILIZER = "use_fertilizer";                          //Parameters : Step
    public const string RESEARCH_CAT_SUCCESS = "research_cat_success";              //Parameters : AutoResearch, CatGrade, CatName, CatLv, PlayerLv, EquipToyKeyWithLv, 활성화된 스낵 리스트, 활성화된 토템 리스트
    public const string RESEARCH_CAT_FAILURE = "research_cat_failure";              //Paramenters : AutoResearch, CatGrade, CatName, CatLv, PlayerLv, EquipToyKeyWithLv, 활성화된 스낵 리스트, 활성화된 토템 리스트
    public const string RESEARCH_CAT_FIRST_SUCCESS = "research_cat_first_success";  //Paramenters : CatGrade, CatName, CatLv, PlayerLv, EquipToyKeyWithLv, 활성화된 스낵 리스트, 활성화된 토템 리스트, TotalPlayTime
    public const string QUEST_COMPLETE = "quest_complete";                          //Paramenters : QuestKey
    public const string QUEST_GIVE_UP = "quest_give_up";                            //Paramenters : QuestKey
    public const string GET_DAILY_REWARD = "get_daily_reward";                      //무료 출석 보상 받으면 이벤트 발생 
    public const string GET_DAILY_REWARD_PAYMENT = "get_daily_reward_payment";      //유료 출석 보상 받으면 이벤트 발생
    public const string PLAYER_LEVEL_UP = "player_level_up";                        //Paramenters : PlayerLv, TotalPlayTime
    public const string SOCIETY_LEVEL_UP = "society_level_up";                      //Paramenters : SocietyLv, TotalPlayTime

    /// <summary>
    /// Builds milestone names such as achieve_player_level_50 from the level number.
    /// </summary>
    public static string AchievePlayerLevel(int lv) => "achieve_player_level_" + lv;    //이 이벤트명 사용시 'TotalPlayTime'를 파라미터에 같이 넣어줘야 함.
    /// <summary>
    /// The society milestone name appends lv as formatted by ToMetric.
    /// </summary>
    public static string AchieveSocietyLevel(int lv) => "achieve_society_level_" + lv.ToMetric(false, true);   //이 이벤트명 사용시 'TotalPlayTime'를 파라미터에 같이 넣어줘야 함.
}

/// <summary>
/// String-backed tags for where an item came from. The constructor is private, so only the static
/// properties create them, and each property access returns a new instance: compare by path or by
/// string, not by reference.
/// </summary>
public sealed class ItemGetPath
{
    /// <summary>
    /// Callers cannot add paths; new sources need a new static property here.
    /// </summary>
    private ItemGetPath(string path)
    {
        this.path = path;
    }

    public string path { get; private set; }

    /// <summary>
    /// 고양이 리서치 성공을 통한 아이템
    /// </summary>
    public static ItemGetPath catResearchSuccess { get { return new ItemGetPath("cat_research_success"); } }

    public static ItemGetPath supportBox { get { return new ItemGetPath("support_box"); } }

    /// <summary>
    /// 광고시청을 통한 아이템 획득
    /// </summary>
    public static ItemGetPath ad { get { return new ItemGetPath("ad"); } }

    /// <summary>
    /// 인테리어를 통한 획득
    /// </summary>
    public static ItemGetPath interior { get { return new ItemGetPath("interior"); } }

    public static ItemGetPath catnip { get { return new ItemGetPath("catnip"); } }
    public static ItemGetPath fortune { get { return new ItemGetPath("fortune"); } }
    /// <summary>
    /// 상점을 통한 획득
    /// </summary>
    public static ItemGetPath shop { get { return new ItemGetPath("shop"); } }

    /// <summary>
    /// 업적을 통한 획득
    /// </summary>
    public static ItemGetPath ach { get { return new ItemGetPath("achievement"); } }

    /// <summary>
    /// 퀘스트를 통한 획득
    /// </summary>
    public static ItemGetPath quest { get { return new ItemGetPath("quest"); } }

    /// <summary>
    /// 미니게임 보상을 통한 획득
    /// </summary>
    public static ItemGetPath miniGame { get { return new ItemGetPath("mini_game"); } }

    public static ItemGetPath itemDrop { get { return new ItemGetPath("item_drop"); } }      //고양이 잡았을 때 아이드랍이 떨어진 경우(아이템=사레집, 스낵캔...)도 포함

    public static ItemGetPath unknown { get { return new ItemGetPath("unknown"); } }

    /// <summary>
    /// Returns the raw path so logs and string formatting show the tag.
    /// </summary>
    public override string ToString() => path;
    /// <summary>
    /// Lets a tag be passed wherever a string is expected, such as the item_get_path parameter; a
    /// null tag throws here.
    /// </summary>
    public static implicit operator string(ItemGetPath getPath) => getPath.path;
}
