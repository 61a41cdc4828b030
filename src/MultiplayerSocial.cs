/*
 * Connects the game to a Firebase backend. It resolves Firebase dependencies, listens to live
 * configuration and battle nodes in the Realtime Database, signs the player in anonymously, and
 * keeps the player's key/value data and map data as binary blobs in Firebase Storage. Login runs
 * login, then startLogin, then loadNickName, which either opens the nickname screen or marks the
 * player authenticated and calls load. Once load finishes, Update calls save every autoSaveDelay
 * seconds. startViewUser swaps the local stores for another player's downloaded data until
 * stopViewUser switches back, and save does nothing while that swap is active.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Firebase.Database;
using Firebase.Storage;
using UnityEngine;
using Firebase.Auth;
using Firebase.Extensions;
using UnityEngine.Networking;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class MultiplayerSocial : MonoBehaviour
{
    /// <summary>
    /// Seconds of unscaled time between automatic saves triggered from Update.
    /// </summary>
    public float autoSaveDelay = 60;
    public static MultiplayerSocial instance;
    /// <summary>
    /// Compared with maxVersion in isMaxVersion and written into each battle record;
    /// getBattleRecords drops records whose version is above this value.
    /// </summary>
    public int version = 1; //Versão para Multiplayer. Versões com valores maior não podem começar batalha

    public GameObject nickScreen;
    public GameObject playersScreen;

    [HideInInspector]
    public string nickName;
    [NonSerialized]
    public SocialConfig config;

    //normal mode
    bool loaded; //if loaded data, normal mode must be true
    /// <summary>
    /// True while a login is in progress; a login call during that time is answered with false at
    /// once.
    /// </summary>
    bool loading;
    /// <summary>
    /// Blocks a second startViewUser until both downloads of the first one have finished or failed.
    /// </summary>
    bool loadingView;
    /// <summary>
    /// Lets the message callback open the nickname screen only once, even if it runs more than
    /// once.
    /// </summary>
    bool startMsg;
    /// <summary>
    /// Set only after a nickname was read in loadNickName; save and load do nothing until then.
    /// </summary>
    bool auth;
    /// <summary>
    /// Set by uploadData, cleared as soon as save starts the upload, and set again if that upload
    /// fails, so the next autosave retries.
    /// </summary>
    bool dataDirt; //if hash changed, normal mode must be true
    bool showLoading;
    /// <summary>
    /// True unless the ForceCreateNickname pref equals 1; while true, loadNickName sends the player
    /// to nickname creation even if the account already has a name.
    /// </summary>
    bool forceCreate;
    private PlayerInfo viewUser;
    private List<CacheItem> cache;
    /// <summary>
    /// Callback of the latest login call; each call overwrites it, and it is answered by whichever
    /// step of the login chain ends.
    /// </summary>
    Action<bool> loginAction;
    /// <summary>
    /// Data uploaded as data.dat; filled by uploadData and merged with the stored copy in load.
    /// </summary>
    DataHash userData = new DataHash();
    /// <summary>
    /// Starting at positive infinity makes Update's difference negative, so no autosave runs until
    /// load resets this value.
    /// </summary>
    float lastSave = float.PositiveInfinity;
    /// <summary>
    /// Stays 0 until the MaxBattleVersion listener fires, so before then isMaxVersion is true for
    /// any version of 0 or more.
    /// </summary>
    private int maxVersion;
    /// <summary>
    /// Mirrors BattleRecord/Enable; sendRecordBattle does nothing while it is false.
    /// </summary>
    private bool enableWorldReplay;

    private String uid;
    /// <summary>
    /// Both storage references are built lazily by save or load from the user id.
    /// </summary>
    StorageReference dataRef;
    StorageReference mapRef;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // If the dependencies are already available, connect at once; otherwise try to fix them
        // and connect only when that succeeds. A failed fix leaves every listener unregistered.
        Firebase.DependencyStatus dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
        if (dependencyStatus == Firebase.DependencyStatus.Available)
        {
            firebaseConnected();
        }
        else
        {
            print("Social: Firebase try resolve dependencies");
            Firebase.FirebaseApp.FixDependenciesAsync().ContinueWithOnMainThread(task =>
            {
                if (task.IsCanceled || task.IsFaulted)
                {
                    //failed
                }
                else
                {
                    firebaseConnected();
                }
            });
        }
    }

    void firebaseConnected()
    {
        // Each ValueChanged handler fires once with the current value and again on every change. A
        // missing PvP_filter falls back to 999. The database hands integers over as long, hence
        // the double cast.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Config").ValueChanged += (sender, args) =>
        {
            print("Config changed");
            if (args.DatabaseError == null)
            {
                config = new SocialConfig();
                config.pvpFilter = args.Snapshot.HasChild("PvP_filter") ? (int)((long)args.Snapshot.Child("PvP_filter").Value) : 999;
                print("PvP Filter: " + config.pvpFilter);
            }
        };

        FirebaseDatabase.DefaultInstance.RootReference.Child("MaxBattleVersion").ValueChanged += (sender, args) =>
        {
            print("MaxBattleVersion changed");
            if (args.DatabaseError == null)
            {
                maxVersion = (int)((long)args.Snapshot.Value);
                print("max Version: " + maxVersion);
            }
        };

        FirebaseDatabase.DefaultInstance.RootReference.Child("LastBattle").ValueChanged += (sender, args) =>
        {
            print("LastBattle changed");
            // Ignored when no PVPArena exists. A missing Replay child reaches
            // BattleReplay.deserialize as an empty byte array.
            if (args.DatabaseError == null && PVPArena.instance != null)
            {
                BattleReplay replay = BattleReplay.deserialize(Convert.FromBase64String(args.Snapshot.HasChild("Replay") ? ((string)args.Snapshot.Child("Replay").Value) : string.Empty));
                PVPArena.instance.playerDeath((bool)args.Snapshot.Child("IsEvent").Value, (string)args.Snapshot.Child("Player2").Value, replay);
            }
        };

        FirebaseDatabase.DefaultInstance.RootReference.Child("BattleRecord").Child("Enable").ValueChanged += (sender, args) =>
        {
            print("BattleRecord changed");
            if (args.DatabaseError == null)
            {
                enableWorldReplay = (bool)args.Snapshot.Value;
            }
        };

        // The pref reads are bracketed by disableUpload and enableUpload, as are the other pref
        // accesses in this class.
        SecurePrefs.instance.disableUpload();
        forceCreate = SecurePrefs.instance.getInt("ForceCreateNickname", 0) != 1;
        // Auto-login, with no loading screen, only after an earlier login set login_multiplayer
        // and a nickname was already created on this device.
        if (SecurePrefs.instance.getInt("login_multiplayer") == 1 && !forceCreate) login(null, false);
        SecurePrefs.instance.enableUpload();
        RemoteConfig.instance.FetchDataAsync();
    }
    void Update()
    {
        // No save can run before load finishes, because lastSave stays at infinity until then.
        if (Time.unscaledTime - lastSave > autoSaveDelay)
        {
            save();
            lastSave = Time.unscaledTime;
        }
    }

    /// <summary>
    /// Expects a signed-in user. CurrentUser is read only when no id is cached yet, which happens
    /// after startLogin has signed in.
    /// </summary>
    String getUID()
    {
        if (String.IsNullOrEmpty(uid))
            uid = FirebaseAuth.DefaultInstance.CurrentUser.UserId;
        return uid;
    }

    public void loginAndShowScreen()
    {
        login((success) =>
        {
            if (success)
                MenuManager.instance.goPlayersMenu();
        });
    }

    /// <summary>
    /// Starts the chain startLogin, then loadNickName; action receives true when the player ends up
    /// authenticated and false on any failure or while another login is running.
    /// </summary>
    public void login(Action<bool> action = null, bool showLoading = true)
    {
        if (loading)
        {
            if (action != null) action(false);
            return;
        }

        this.showLoading = showLoading;
        this.loginAction = action;

        // An already authenticated player skips the whole chain and only gets the success
        // callback.
        if (!auth)
        {
            print("Social: start login social");
            loading = true;
            if (showLoading) LoadingManager.instance.show(15);
            Firebase.DependencyStatus dependencyStatus = Firebase.FirebaseApp.CheckDependencies();
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                startLogin();
            }
            else
            {
                print("Social: Firebase try resolve dependencies");
                Firebase.FirebaseApp.FixDependenciesAsync().ContinueWithOnMainThread(task =>
                {
                    // Every failure branch of the chain hides the loading screen, reports false
                    // and resets loading.
                    if (task.IsCanceled || task.IsFaulted)
                    {
                        if (showLoading) LoadingManager.instance.hide();
                        if (loginAction != null) loginAction(false);
                        MsgManager.show(TextLang.get("login_failed"), null);
                        loading = false;
                    }
                    else
                    {
                        startLogin();
                    }
                });
            }
        }
        else if (loginAction != null) loginAction(true);
    }

    void startLogin()
    {
        // Reuses a Firebase user kept from a previous session; otherwise signs in anonymously.
        if (FirebaseAuth.DefaultInstance.CurrentUser == null)
        {
            FirebaseAuth.DefaultInstance.SignInAnonymouslyAsync()
                .ContinueWithOnMainThread(task =>
                {
                    if(task.IsFaulted || task.IsCanceled)
                    {
                        print(task.Exception);
                        if(showLoading) LoadingManager.instance.hide();
                        if (loginAction != null) loginAction(false);
                        MsgManager.show(TextLang.get("login_failed"), null);
                        loading = false;
                        return;
                    }
                    else
                    {
                        print("Social: authenticated " + getUID());
                        loadNickName();
                    }
                });
        }
        else
        {
            print("Social: authenticated before " + getUID());
            loadNickName();
        }
    }

    /// <summary>
    /// Reads Users/&lt;uid&gt; and ends the login in one of three ways: failure, nickname creation,
    /// or authenticated. The loading screen is hidden and loading is reset in every branch.
    /// </summary>
    void loadNickName()
    {
        DatabaseReference db = FirebaseDatabase.DefaultInstance.RootReference.Child("Users");
        db.Child(getUID()).GetValueAsync()
            .ContinueWithOnMainThread(task =>
            {
                if (showLoading) LoadingManager.instance.hide();
            if (task.IsFaulted || task.IsCanceled)
            {
               print(task.Exception);
                    if (loginAction != null) loginAction(false);
                    MsgManager.show(TextLang.get("login_failed"), null);
             }
                else if(task.Result == null || task.Result.ChildrenCount==0 || !task.Result.HasChild("name") || forceCreate)
                {
                    startCreateNick();
                }
                else
                {
                    print("Social: Login complete!");
                    nickName = (string)task.Result.Child("name").Value;
                    NickNameManager.instance.set(nickName);
                    auth = true;
                    // This flag makes Start log in automatically on later launches.
                    SecurePrefs.instance.set("login_multiplayer", 1);
                    load();
                    if (loginAction != null) loginAction(true);
                }
                loading = false;
            });
    }

    /// <summary>
    /// Shows the explanation message first; the nickname screen opens from its callback.
    /// </summary>
    void startCreateNick()
    {
        startMsg = true;
        MsgManager.show(TextLang.get("social_desc"), () =>
        {
            if (startMsg)
            {
                nickScreen.SetActive(true);
                startMsg = false;
            }
        });
    }

    //called by nickScreen
    public void createPlayer(string name)
    {
        // Writes the display name and a lowercase low_name, which hasNickName and SearchPlayer
        // query. Then it clears forceCreate, stores ForceCreateNickname = 1 and repeats
        // loadNickName to finish the login.
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(getUID()).Child("name").SetValueAsync(name);
        FirebaseDatabase.DefaultInstance.RootReference.Child("Users").Child(getUID()).Child("low_name").SetValueAsync(name.ToLower());
        forceCreate = false;
        SecurePrefs.instance.disableUpload();
        SecurePrefs.instance.set("ForceCreateNickname", 1);
        SecurePrefs.instance.enableUpload();
        loadNickName();
    }

    //called by nickScreen
    public void cancelCreate()
    {
        // Answers the pending login with false; auth stays false, so the player remains logged
        // out.
        if (loginAction != null) loginAction(false);
    }

    /// <summary>
    /// Runs a blocking REST GET by polling until the request is done or has failed, with a 10
    /// second timeout. The token is appended with "&amp;", so location must already carry a query
    /// string, and it is masked in the log. On error the request is disposed and null is returned;
    /// otherwise the caller must Dispose it.
    /// </summary>
    private UnityWebRequest requestGet(String location, String tk = "")
    {
        String url = "https://game-database.example/" + location;
        if (tk != string.Empty) url += "&auth=" + tk;
        print(tk != string.Empty ? url.Replace(tk, "***") : url);
        UnityWebRequest www = UnityWebRequest.Get(url);
        www.timeout = 10;
        www.SendWebRequest();
        while (!www.isDone && !www.isHttpError && !www.isNetworkError)
        {
        }
        if (www.isHttpError || www.isNetworkError)
        {
            print(www.error);
            www.Dispose();
            return null;
        }
        return www;
    }

    /// <summary>
    /// Polls the WWW request until it finishes, then logs its error field and returns it.
    /// </summary>
    private WWW requestGet2(String location)
    {
        WWW www = new WWW("https://game-database.example/" + location);
        while (www.MoveNext()) { }
        print(www.error);
        return www;
    }

    /// <summary>
    /// Returns the response parsed as JSON, or null when the request failed.
    /// </summary>
    public JToken getData(String location)
    {
        UnityWebRequest www = requestGet(location);
        if (www != null)
        {
            print(www.downloadHandler.text);
            object data = JsonConvert.DeserializeObject(www.downloadHandler.text);
            www.Dispose();
            return (JToken)data;
        }
        return null;
    }

    /// <summary>
    /// Example: version 1 with maxVersion 2 gives false; with maxVersion 1 or 0 it gives true.
    /// </summary>
    public bool isMaxVersion()
    {
        return maxVersion <= version;
    }

    /// <summary>
    /// Push creates a child under BattleRecord with a new unique key. Day counts whole days since
    /// DateTime.MinValue and is the key getBattleRecords orders by. Date is stored with ToBinary so
    /// that DateTime.FromBinary restores it. Duration is floored to an int.
    /// </summary>
    public void sendRecordBattle(BattleReplay record)
    {
        if (record == null || !enableWorldReplay) return;
        byte[] data = record.serialize();
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference.Child("BattleRecord").Push();
        reference.Child("data").SetValueAsync(Convert.ToBase64String(data, Base64FormattingOptions.None));
        reference.Child("day").SetValueAsync((DateTime.Now - DateTime.MinValue).Days);
        reference.Child("date").SetValueAsync(DateTime.Now.ToBinary());
        reference.Child("version").SetValueAsync(version);
        reference.Child("duration").SetValueAsync(Mathf.FloorToInt(record.getDuration()));
    }

    /// <summary>
    /// Fetches the 100 records with the highest day values through requestGet and keeps those whose
    /// version is not above this build's. Entries with missing or malformed fields throw inside the
    /// loop and are skipped.
    /// </summary>
    public List<RecordInfo> getBattleRecords()
    {
        List<RecordInfo> ret = new List<RecordInfo>();
        UnityWebRequest data = requestGet("BattleRecord/.json?orderBy=\"day\"&limitToLast=100");
        if (data != null)
        {
            print(data.downloadHandler.text);
            object records = JsonConvert.DeserializeObject(data.downloadHandler.text);
            foreach (JProperty item in (JToken)records)
            {
                try
                {
                    if (version >= (long)item.Value["version"])
                    {
                        RecordInfo record = new RecordInfo();
                        record.date = DateTime.FromBinary((long)item.Value["date"]);
                        record.data = Convert.FromBase64String(item.Value["data"].ToString());
                        record.duration = (int)((long)item.Value["duration"]);
                        ret.Add(record);
                        print("Read: " + Convert.FromBase64String(item.Value["data"].ToString()).Length);
                    }
                }catch(Exception e)
                {
                    print(e.Message);
                }
            }
            // Sorts longest first. Example: a = 30 and b = 90 gives 60, so a goes after b.
            ret.Sort((a, b) => Mathf.FloorToInt(b.duration - a.duration));
        }
        return ret;
    }

    /// <summary>
    /// The transaction overwrites LastBattle whatever it held before. Every client's LastBattle
    /// listener then passes the new values to PVPArena.playerDeath.
    /// </summary>
    public void sendLastBattle(bool isEvent, String player, String player2, BattleReplay replay)
    {
        DatabaseReference reference = FirebaseDatabase.DefaultInstance.RootReference.Child("LastBattle");
        reference.RunTransaction(mutableData =>
        {
            mutableData.Child("Player2").Value = player2;
            mutableData.Child("IsEvent").Value = isEvent;
            byte[] data = replay.serialize();
            mutableData.Child("Replay").Value = Convert.ToBase64String(data, Base64FormattingOptions.None);
            return TransactionResult.Success(mutableData);
        }).ContinueWith(task =>
        {
            if (task.Exception != null)
            {
                print(task.Exception);
            }
            else if (task.IsCompleted)
            {
                print("Transaction Completed");
            }
        });
    }

    /// <summary>
    /// The lowercase name is JSON-quoted and URL-escaped for an exact equalTo match on low_name.
    /// Any hit returns true. A failed request also returns true, so the name counts as taken.
    /// </summary>
    public bool hasNickName(string name)
    {
        UnityWebRequest data = requestGet("Users/.json?orderBy=\"low_name\"&equalTo=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower())));
        if (data != null)
        {
            object users = JsonConvert.DeserializeObject(data.downloadHandler.text);
            data.Dispose();
            print(((JToken)users).HasValues);
            return ((JToken)users).HasValues;
        }
        return true;
    }

    public Task SearchPlayer(String name, List<PlayerInfo> players, bool[] finished)
    {
        if (name == string.Empty || name.Length < 3) return null;
        UnityWebRequest data = requestGet("Users/.json?orderBy=\"low_name\"&startAt=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower())) + "&endAt=" + Uri.EscapeDataString(JsonConvert.ToString(name.ToLower() + "\uf8ff")) + "&limitToLast=100");
        if (data != null)
        {
            String json = data.downloadHandler.text;
            data.Dispose();
            players.Clear();
            object users = JsonConvert.DeserializeObject(json);
            foreach (JProperty item in (JToken)users)
            {
                players.Add(new PlayerInfo() { uid = item.Name , name = item.Value["name"].ToString() });
            }
        }
        finished[0] = true;
        return null;
    }

    /// <summary>
    /// Downloads the other player's data.dat and then map.dat, each limited to 1024*1024*10 =
    /// 10485760 bytes. A missing or empty file gives an empty dictionary. Only after both succeed
    /// are the local stores switched.
    /// </summary>
    public void startViewUser(PlayerInfo info)
    {
        if (loadingView) return;
        LoadingManager.instance.show(15);
        loadingView = true;
        StorageReference base_ref = FirebaseStorage.DefaultInstance.RootReference;
        StorageReference dataRef = base_ref.Child("users").Child(info.uid).Child("data.dat");
        dataRef.GetBytesAsync(1024*1024*10).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                print("Social: Error at startViewUser: " + task.Exception);
                LoadingManager.instance.hide();
                MsgManager.show(TextLang.get("view_failed"), null);
                // loadingView is reset here on the first failure and at the end of the second
                // callback in both of its branches.
                loadingView = false;
            }
            else
            {
                print("Social: Finished loading view user data");
                Dictionary<string, object> viewUserData = new Dictionary<string, object>();
                if (task.Result != null && task.Result.Length > 0)
                {
                    BinaryReader reader = new BinaryReader(new MemoryStream(task.Result));
                    viewUserData = DataHash.load(reader);
                }
                
                StorageReference mapRef = base_ref.Child("users").Child(info.uid).Child("map.dat");
                mapRef.GetBytesAsync(1024 * 1024 * 10).ContinueWithOnMainThread(task2 =>
                {
                    if (task2.IsFaulted || task2.IsCanceled)
                    {
                        print("Social: Error at startViewUser: " + task2.Exception);
                        LoadingManager.instance.hide();
                        MsgManager.show(TextLang.get("view_failed"), null);
                    }
                    else
                    {
                        print("Social: Finished loading view user map data");
                        viewUser = info;
                        Dictionary<string, MemoryStream> viewMapData = new Dictionary<string, MemoryStream>();
                        if (task2.Result != null && task2.Result.Length > 0)
                        {
                            BinaryReader mapReader = new BinaryReader(new MemoryStream(task2.Result));
                            viewMapData = MapsPersistenceManager.instance.loadMapsData(mapReader);
                        }
                        // saveAll runs while the normal data is still active. Then SecurePrefs and
                        // MapsPersistenceManager are switched to aux data filled with the
                        // downloaded content, and everything is reloaded from it.
                        Globals.castles.clearCastle();
                        SaveLoad.saveAll();
                        SecurePrefs.instance.editAuxData(viewUserData);
                        MapsPersistenceManager.instance.editAuxData();
                        MapsPersistenceManager.instance.fromBinary(viewMapData);
                        SaveLoad.reloadAll();
                        LoadingManager.instance.hide();
                        MenuManager.instance.goMainMenu();
                        NickNameManager.instance.set(viewUser.name);
                    }
                    loadingView = false;
                });
            }
        });
    }

    /// <summary>
    /// Reverses startViewUser by switching both stores back to normal data and reloading; does
    /// nothing unless a view is active.
    /// </summary>
    public void stopViewUser()
    {
        if (viewUser == null) return;
        viewUser = null;
        Globals.castles.clearCastle();
        SecurePrefs.instance.editNormalData();
        MapsPersistenceManager.instance.editNormalData();
        SaveLoad.reloadAll();
        NickNameManager.instance.set(nickName);
    }

    public bool isView()
    {
        return viewUser != null;
    }

    /// <summary>
    /// Values are only stored in memory here; the next save uploads them.
    /// </summary>
    public void uploadData(string key,object value)
    {
        dataDirt = true;
        userData.set(key, value);
    }

    /// <summary>
    /// Runs only after load has finished, while authenticated, and while both stores hold normal
    /// data rather than a viewed player's.
    /// </summary>
    public void save()
    {
        if (!loaded || !auth || !SecurePrefs.instance.isNormalMode() || !MapsPersistenceManager.instance.isNormalMode()) return;
        print("Social: start save user data");
        if (dataRef == null)
            dataRef = FirebaseStorage.DefaultInstance.RootReference.Child("users").Child(getUID()).Child("data.dat");
        if (mapRef == null)
            mapRef = FirebaseStorage.DefaultInstance.RootReference
                .Child("users").Child(getUID()).Child("map.dat");
        // data.dat is uploaded only when something changed, but map.dat is uploaded on every save.
        if (dataDirt)
        {
            MemoryStream dataMemory = userData.save();
            dataRef.PutBytesAsync(dataMemory.ToArray()).ContinueWithOnMainThread(task =>
            {
                if (task.IsFaulted || task.IsCanceled)
                {
                    print("Social: Error at save: " + task.Exception);
                    dataDirt = true;
                }
                else
                {
                    //definyng first time upload
                    SecurePrefs.instance.disableUpload();
                    // ResetDataUpload = 2 records that an upload succeeded; load merges the stored
                    // data.dat only when this value is 2.
                    SecurePrefs.instance.set("ResetDataUpload", 2);
                    SecurePrefs.instance.enableUpload();

                    print("Social: Finished uploading user data");
                }
            });
            dataDirt = false;
        }
        MemoryStream mapMemory = MapsPersistenceManager.instance.saveMapsData();
        mapRef.PutBytesAsync(mapMemory.ToArray()).ContinueWith(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                print("Social: Error at save: " + task.Exception);
            }
            else
            {
                print("Social: Finished uploading map user data");
            }
        });
    }

    /// <summary>
    /// Merges the stored data.dat into userData, not replacing keys already set, only if a
    /// successful upload was recorded before.
    /// </summary>
    public void load()
    {
        if (!auth) return;
        if (dataRef == null)
            dataRef = FirebaseStorage.DefaultInstance.RootReference.Child("users").Child(getUID()).Child("data.dat");
        if (mapRef == null)
            mapRef = FirebaseStorage.DefaultInstance.RootReference
                .Child("users").Child(getUID()).Child("map.dat");
        print("Social: start load user data");
        dataRef.GetBytesAsync(1024*1024*10).ContinueWithOnMainThread(task =>
        {
            if (task.IsFaulted || task.IsCanceled)
            {
                print("Social: Error at load: " + task.Exception);
            }
            else
            {
                print("Social: Finished loading user data");
                if (task.Result != null && task.Result.Length >0)
                {
                    SecurePrefs.instance.disableUpload();
                    if(SecurePrefs.instance.getInt("ResetDataUpload") == 2)
                    {
                        BinaryReader reader = new BinaryReader(new MemoryStream(task.Result));
                        userData.concat(DataHash.load(reader));
                    }
                    SecurePrefs.instance.enableUpload();
                }
                else
                {
                    print("Social: user data is null");
                }
            }
            // Reached even when the download failed. Setting lastSave one delay back makes the
            // next frame's difference exceed autoSaveDelay. Example: time 100 with a delay of 60
            // gives lastSave 40, so at 100.02 the difference is 60.02 and save runs.
            loaded = true;
            lastSave = Time.unscaledTime - autoSaveDelay;
        });
    }

    
}
