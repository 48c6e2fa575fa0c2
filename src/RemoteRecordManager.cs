using CodeStage.AntiCheat.ObscuredTypes;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Messaging;
using VelvoMex;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Stores;

public class RemoteRecordManager : MonoBehaviour
{
    public Dictionary<string, DataSnapshot> responses;
    public string lastAddedInterior;
    public long nextAdTime;
    public long nextFreeFortune;
    public long nextAttendTime;
    public long nextAttendTime2;
    public bool attendBonusAvailable;
    public bool isEventActive;
    public long eventEndTime;

    public bool facebookLiked = true;
    public ObscuredFloat eventProgress = -100000f;

    private RemoteRecordManager()
    {
        this.responses = new Dictionary<string, DataSnapshot>();
    }

    public static RemoteRecordManager inst
    {
        get;
        private set;
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    static void Construct()
    {
        inst = new GameObject("RemoteRecordManager").AddComponent<RemoteRecordManager>();

        DontDestroyOnLoad(inst);
    }

    public IEnumerator Initialize()
    {
        yield return new WaitUntil(() => FirebaseManager.signedIn);

        // IDatabase is Not Ready.
        yield return new WaitUntil(() => IDatabase<UserDatabase>.inst != null);
        yield return new WaitUntil(() => QuestManager.inst != null);

        FirebaseMessaging.TokenReceived += OnTokenReceived;
        FirebaseMessaging.MessageReceived += OnMessageReceived;

            Refresh();

            FirebaseManager.GetUserReference("money/jelly").ValueChanged += (object sender, ValueChangedEventArgs args) =>
            {
                DataSnapshot snapshot = args.Snapshot;
                if (snapshot.Value != null)
                {
                    long jelly = (long)snapshot.Value;

                    IDatabase<UserDatabase>.inst.isUpdated = false;
                    
                    IDatabase<UserDatabase>.inst.SetMoney(MoneyKind.jelly, jelly);

                    IDatabase<UserDatabase>.inst.isUpdated = true;
                }
            };

            FirebaseManager.GetUserReference("messages").ChildAdded += (object sender, ChildChangedEventArgs args) =>
            {
                UserRecord.Letter letter = JJson.FromJson<UserRecord.Letter>(args.Snapshot.GetRawJsonValue());
                letter.letterKey = args.Snapshot.Key;

                IDatabase<UserDatabase>.inst.isUpdated = false;
                
                IDatabase<UserDatabase>.inst.AddLetter(letter);

                IDatabase<UserDatabase>.inst.isUpdated = true;
            };

            FirebaseManager.GetUserReference("interiors").ChildAdded += (object sender, ChildChangedEventArgs args) =>
            {
                lastAddedInterior = args.Snapshot.Key;

                IDatabase<UserDatabase>.inst.isUpdated = false;
                IDatabase<UserDatabase>.inst.BuyInterior(args.Snapshot.Key, 1);

                IDatabase<UserDatabase>.inst.isUpdated = true;
            };

            FirebaseManager.GetUserReference("totems").ChildAdded += (object sender, ChildChangedEventArgs args) =>
            {
                IDatabase<UserDatabase>.inst.isUpdated = false;
                IDatabase<UserDatabase>.inst.SetTotemCount(args.Snapshot.Key, (int)(long)args.Snapshot.Value);
                IDatabase<UserDatabase>.inst.isUpdated = true;
            };

            FirebaseManager.GetUserReference("totems").ChildChanged += (object sender, ChildChangedEventArgs args) =>
            {
                IDatabase<UserDatabase>.inst.isUpdated = false;
                IDatabase<UserDatabase>.inst.SetTotemCount(args.Snapshot.Key, (int)(long)args.Snapshot.Value);
                IDatabase<UserDatabase>.inst.isUpdated = true;
            };

            FirebaseManager.GetReference("fortunes", string.Empty).ChildAdded += (object sender, ChildChangedEventArgs args) =>
            {
                PalaceDatabase.GachaRewardInfo info = JJson.FromJson<PalaceDatabase.GachaRewardInfo>(args.Snapshot.GetRawJsonValue());

                IDatabase<UserDatabase>.inst.AddFortune(info);

                args.Snapshot.Reference.SetValueAsync(null);
            };

            FirebaseManager.GetReference("gifts", string.Empty).ChildAdded += (object sender, ChildChangedEventArgs args) =>
            {
                IDatabase<UserDatabase>.inst.isUpdated = false;
                AddGifts(args.Snapshot);
                IDatabase<UserDatabase>.inst.isUpdated = true;
            };

            SendMyInfo();
            RefreshAuth();

            yield break;
    }

    public void ClearResponse(string cate)
    {
        responses.Remove(cate);
    }

    public bool AddResponse(DataSnapshot response)
    {
        string cate = (string)response.Child("category").Value;

        if (String.IsNullOrEmpty(cate))
            return true;

        responses.Remove(cate);
        responses.Add(cate, response);

        if (cate == "hotdeal" || cate == "buy_shop")
            RefreshHotDeal();
        else if (cate == "ad")
            RefreshInfo();
        else if (cate == "auth")
            RefreshAuth();
        else if (cate == "special")
            RefreshSpecial();

        if (cate == "recover" && (bool)response.Child("success").Value)
        {
            string txt = (string)response.Child("msg").Value;
            ObscuredPrefs.SetString("Backup_SaveData", txt);
            return true;
        }
        return false;
    }

    public DataSnapshot GetResponse(string cate)
    {
        if (responses.ContainsKey(cate))
            return responses[cate];
        return null;
    }

    public bool CheckConnected()
    {
        if (FirebaseManager.connected == false)
        {
            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) => {
                SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
            }, UIStringKey.remote_record_network_not_connect, UIStringKey.confirm);
            return false;
        }
        if (FirebaseManager.isServerAlive == false)
        {
            UIEventHandler.Alert(UI.mainCanvas.transform as RectTransform, (result) => {
                SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
            }, UIStringKey.remote_record_server_dead, UIStringKey.confirm);
            return false;
        }
        return true;
    }

    public IEnumerator BeginRequest(string category, System.Action<bool> action, int timeout = 15)
    {
        ClearResponse(category);
        UI.inst.SetActiveLoading(true);

        long breakTime = TimeManager.inst.utcNow.Ticks + 10000000L * (long)timeout;
        while (breakTime >= TimeManager.inst.utcNow.Ticks)
        {
            yield return null;

            if (!UI.inst.IsActiveLoading())
            {
                action(false);
                yield break;
            }
            
            if (responses.ContainsKey(category))
                break;
        }
        UI.inst.SetActiveLoading(false);

        if (responses.ContainsKey(category) == false)
        {
            UIEventHandler.Alert(
                UI.mainCanvas.transform as RectTransform,
                (result) => { SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02"); },
                UIStringKey.remote_record_network_not_connect2,
                UIStringKey.confirm);
            action(false);
        }
        else
        {
            DataSnapshot res = responses[category];
            bool result = (bool)res.Child("success").Value;

            action(result);
        }
    }


    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {
        ObscuredPrefs.SetString("push_token", token.Token);
    }
    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Received a new message from: " + e.Message.From);
    }
    public void AddGifts(DataSnapshot gift)
    {
        try
        {
            ItemKind kind = (ItemKind)Enum.Parse(typeof(ItemKind), (string)gift.Child("kind").Value);
            var items = (Dictionary<string, object>)gift.Child("items").Value;

            foreach (var item in items)
            {
                double count = (long)item.Value;
                IDatabase<UserDatabase>.inst.ProcessReward(kind, item.Key, count);
            }
        }
        catch (ArgumentException)
        { }

        gift.Reference.SetValueAsync(null);
    }

    public void SendMyInfo()
    {
#if UNITY_EDITOR
        string token = "unknown";
#else
        string token = ObscuredPrefs.GetString("push_token", String.Empty);
#endif
        string info = "{" +
            "\"os\":\"" + "android" + "\", " +
            "\"token\":\"" + token + "\", " +
            "\"ver\":\"" + Application.version + "\"" +
            "}";
        FirebaseManager.GetRequestReference("info").Push().SetRawJsonValueAsync(info);
    }

    public void Refresh()
    {
        FirebaseManager.GetUserReference("messages").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
                return;
            DataSnapshot dataSnapshot = task.Result;

            List<UserRecord.Letter> letters = new List<UserRecord.Letter>();
            foreach (DataSnapshot data in dataSnapshot.Children)
            {
                UserRecord.Letter letter = JJson.FromJson<UserRecord.Letter>(data.GetRawJsonValue());
                letter.letterKey = data.Key;
                letters.Add(letter);
            }

            IDatabase<UserDatabase>.inst.SetLetter(letters);
        });

        RefreshInfo();
        RefreshAttend();
        RefreshInteriors();
        RefreshTotems();
        RefreshSpecial();
        RefreshEvent();
    }

    public void RefreshInteriors()
    {
        FirebaseManager.GetUserReference("interiors").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
                return;
            DataSnapshot statsSnapshot = task.Result;

            IDatabase<UserDatabase>.inst.SetInteriors((Dictionary<string, object>)statsSnapshot.Value);
        });
    }

    public void RefreshTotems()
    {
        FirebaseManager.GetUserReference("totems").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
                return;
            DataSnapshot statsSnapshot = task.Result;

            IDatabase<UserDatabase>.inst.SetTotems((Dictionary<string, object>)statsSnapshot.Value);
        });

        FirebaseManager.GetUserReference("totem_slot").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
                return;
            if (task.Result != null)
            {
                int count = (int)(long)task.Result.Value;
                IDatabase<UserDatabase>.inst.SetTotemSlotCount(count);
            }
        });
    }

    public void RefreshInfo()
    {
        FirebaseManager.GetUserReference("info").GetValueAsync().ContinueWith(task =>
        {
            if (task.Result != null)
            {
                var data = task.Result.Child("nextAdTime");
                if (data.Value != null)
                {
                    long time = (long)data.Value;
                    nextAdTime = new DateTime(1970, 1, 1).AddMilliseconds(time).Ticks;
                }

                data = task.Result.Child("nextFreeFortune");
                if (data.Value != null)
                {
                    long time = (long)data.Value;
                    nextFreeFortune = new DateTime(1970, 1, 1).AddMilliseconds(time).Ticks;
                }

                data = task.Result.Child("nextHotdealTime");
                if (data.Value != null)
                {
                    long time = (long)data.Value;
                    long serverTime = new DateTime(1970, 1, 1).AddMilliseconds(time).Ticks;
                    if (serverTime <= TimeManager.inst.utcNow.Ticks)
                        RequestHotdeal();
                }
                else
                    RequestHotdeal();
            }
        });
    }

    public void WriteProgress()
    {
        ProgressRecord progress = IDatabase<UserDatabase>.inst.GetProgress();
        FirebaseManager.GetRequestReference("progress").Push().SetRawJsonValueAsync(JJson.ToJson(progress, false));
    }

    public void RequestHotdeal()
    {
        FirebaseManager.GetRequestReference("hotdeal").Push().SetValueAsync(true);
    }

    public void RefreshAttend()
    {
        FirebaseManager.GetUserReference("attend").GetValueAsync().ContinueWith(task =>
        {
            if (task.Result != null)
            {
                var data = task.Result.Child("free/time");
                if (data.Value != null)
                {
                    long time = (long)data.Value;
                    nextAttendTime = new DateTime(1970, 1, 1).AddMilliseconds(time).Ticks;
                }

                data = task.Result.Child("bonus");
                if (data.Value != null)
                {
                    long time = (long)data.Child("time").Value;
                    nextAttendTime2 = new DateTime(1970, 1, 1).AddMilliseconds(time).Ticks;

                    attendBonusAvailable = (long)data.Child("count").Value > 0;
                }
            }
        });
    }
    
    public void RefreshHotDeal()
    {
        FirebaseManager.GetUserReference("hotdeals").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.Result != null)
            {
                ItemDatabase.ShopInfo[] deals = new ItemDatabase.ShopInfo[task.Result.ChildrenCount];
                for (int i = 0; i < task.Result.ChildrenCount; i++)
                    deals[i] = JJson.FromJson<ItemDatabase.ShopInfo>(task.Result.Child(i.ToString()).GetRawJsonValue());

                IDatabase<UserDatabase>.inst.SetHotdeal(deals);
            }
        });
    }

    public void RefreshSpecial()
    {
        FirebaseManager.GetUserReference("specials/facebook").GetValueAsync().ContinueWith(task =>
        {
            if (task.Result != null)
                facebookLiked = task.Result.Value != null;
        });
    }

    public void RefreshEvent()
    {
        FirebaseDatabase.DefaultInstance.GetReference("event_info").GetValueAsync().ContinueWithOnMainThread(task => {
            if (task.IsCanceled || task.IsFaulted)
                return;
            if (task.Result == null)
                return;
            var dataSnapshot = task.Result;

            string name = (string)dataSnapshot.Child("name").Value;
            string curEventName = ObscuredPrefs.GetString("event_name", String.Empty);
            if (!String.IsNullOrEmpty(name) && curEventName != name)
            {
                ObscuredPrefs.SetString("event_name", name);
                ObscuredPrefs.Save();
                IDatabase<UserDatabase>.inst.SetMoney(MoneyKind.event1, 0);
                IDatabase<UserDatabase>.inst.SetMoney(MoneyKind.event2, 0);
                IDatabase<UserDatabase>.inst.SetMoney(MoneyKind.event3, 0);
                IDatabase<UserDatabase>.inst.SetMoney(MoneyKind.event4, 0);
            }

            eventProgress = (float)Convert.ToDouble(dataSnapshot.Child("progress").Value);
            isEventActive = (bool)dataSnapshot.Child("active").Value;
            long val = (long)dataSnapshot.Child("end_time").Value;
            eventEndTime = new DateTime(1970, 1, 1).AddMilliseconds(val).Ticks;
            ResourceViewer.inst.ActivateEventButton();
        });
    }

    public void RefreshAuth()
    {
        FirebaseManager.GetUserReference("auth").GetValueAsync().ContinueWithOnMainThread(task =>
        {
            if (task.IsCanceled || task.IsFaulted)
                return;
            if (task.Result.Value == null)
                FirebaseManager.GetRequestReference("create_auth").Push().SetValueAsync(true);
            else
            {
                string email = (string)task.Result.Child("email").Value;
                string pw = (string)task.Result.Child("password").Value;
                if (String.IsNullOrEmpty(email))
                {
                    FirebaseManager.GetRequestReference("create_auth").Push().SetValueAsync(true);
                    return;
                }

                string prevEmail = ObscuredPrefs.GetString("email");
                if (!String.IsNullOrEmpty(prevEmail))
                {
                    ObscuredPrefs.SetString("new_email", email);
                    ObscuredPrefs.SetString("new_password", pw);
                }
                else
                {
                    ObscuredPrefs.SetString("email", email);
                    ObscuredPrefs.SetString("password", pw);
                }
            }
        });
    }

    public string GetSaveData()
    {
        return ObscuredPrefs.GetString("Backup_SaveData", String.Empty);
    }
}
