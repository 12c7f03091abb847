/*
 * Keeps the player's progress, currency, cookie booster charge, skin choice and purchases, and
 * persists them as one Google Play saved game. Start loads through LoadGame, whose open callback
 * reads the bytes and whose byte callback parses them in LoadData. SaveGame opens the same slot
 * and OnSaveGame commits the text built by SaveGameWrite, so the writer and the parser must agree
 * on one format. The cookie methods keep _cookieCharge between 0 and the skin's hit count and
 * mirror it on the HUD fill image. Other components reach this object through the static instance
 * and record results in finishedLevels.
 */
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class PlayerSaveData : MonoBehaviour
{
    /// <summary>
    /// LoadGame and SaveGame both open this name, so loads and saves target the same saved-game
    /// slot.
    /// </summary>
    const string saveGameFileName = "buno.savegame";

    public bool isFirstTimeCookie = true;
    public AppVersion version;
    public string lastPlayedLevel = string.Empty;
    /// <summary>
    /// Counts down once per successful load while rating is enabled; the value -1 turns rating off
    /// through isRateEnabled.
    /// </summary>
    public int rateStartups = 3;

    public List<FinishLevelStatistics> finishedLevels = new List<FinishLevelStatistics>();

    public string currentSelectedSkin = "Default";
    public List<string> boughtItemIds = new List<string>();

    public AudioSource onCookieComplete;
    public ParticleSystem onCookieActiveShine;

    public RectTransform gameLoadLocker;

    public GameObject firstTimeCookieTutorial;

    public static PlayerSaveData instance;

    /// <summary>
    /// Set by every cheat and money grant; while it is true SaveGame returns without writing, and
    /// only ResetProgress clears it.
    /// </summary>
    bool usedCheats;

    /// <summary>
    /// Realtime of the last commit in this session; it starts at 0, so the first save adds the
    /// whole time since startup to the played time.
    /// </summary>
    float realtimeAtLastSave;

    /// <summary>
    /// Best results for one level; each setter keeps the better of the stored and the new value
    /// instead of overwriting, so assigning results from several runs keeps the record.
    /// </summary>
    public class FinishLevelStatistics
    {
        string _name = string.Empty;
        /// <summary>
        /// Starts at MaxValue so the first real result always wins the Min in the setter; maxCombo
        /// keeps the larger value, so it starts at MinValue.
        /// </summary>
        float _bestTime = float.MaxValue;
        int _totalShots = int.MaxValue;
        int _lessFailedHits = int.MaxValue;
        int _distanceWalked = int.MaxValue;
        int _maxCombo = int.MinValue;

        public FinishLevelStatistics(string levelName)
        {
            _name = levelName;
        }

        public string name { get { return _name; } }
        /// <summary>
        /// Example: with 42.5 stored, assigning 50 keeps 42.5 and assigning 30 stores 30.
        /// </summary>
        public float bestTime { get { return _bestTime; } set { _bestTime = Mathf.Min(value, _bestTime); } }
        public int totalShots { get { return _totalShots; } set { _totalShots = Mathf.Min(value, _totalShots);  } }
        public int lessFailedHits { get { return _lessFailedHits; } set { _lessFailedHits = Mathf.Min(_lessFailedHits, value); } }
        public int lessDistanceWalked { get { return _distanceWalked; } set { _distanceWalked = Mathf.Min(_distanceWalked, value); } }
        public int maxCombo { get { return _maxCombo; } set { _maxCombo = Mathf.Max(value, _maxCombo); } }
    }

    /// <summary>
    /// Rating is offered only when the counter isn't -1 and a finished entry named Jungle 10
    /// exists.
    /// </summary>
    public bool isRateEnabled { get { return rateStartups != -1 && (finishedLevels.FirstOrDefault(x => x.name == "Jungle 10") != null); } }

    /// <summary>
    /// The static instance points to the most recently constructed PlayerSaveData.
    /// </summary>
    public PlayerSaveData()
    {
        instance = this;
    }

    /// <summary>
    /// Maps an event count onto achievement progress as a percentage: the count is clamped to [min,
    /// min + count], shifted down by min and divided by count. Example: min 5, count 10 and an
    /// event count of 12 give 7 / 10 = 0.7, reported as 70. Nothing is reported when the active
    /// platform isn't Play Games or the fetch fails.
    /// </summary>
    public void EventToAchievementProgress(string achievementID, string eventID, int min, int count)
    {
        var platform = Social.Active as GooglePlayGames.PlayGamesPlatform;
        if (platform != null)
        {
            platform.Events.FetchEvent(DataSource.ReadCacheOrNetwork, eventID, (status, e) => {

                if(status == ResponseStatus.Success || status == ResponseStatus.SuccessWithStale)
                {
                    float p = Mathf.Clamp(e.CurrentCount, min, count + min) - min;
                    float percent = p / count;
                    platform.ReportProgress(achievementID, percent*100, b => { });
                }
            });
        }
    }

    /// <summary>
    /// Groups the map nodes by their sceneName, and a finished entry counts toward a region when a
    /// node of that region has the same name.
    /// </summary>
    public void CheckAchievements()
    {
        var all_levels = Camera.main.GetComponentsInChildren<PathGraphNodeInfo>(true);

        var jungle_levels = all_levels.Where(x => x.sceneName == "level.jungle").ToArray();
        var savana_levels = all_levels.Where(x => x.sceneName == "level.savana").ToArray();
        var mountain_levels = all_levels.Where(x => x.sceneName == "level.mountain").ToArray();
        var valley_levels = all_levels.Where(x => x.sceneName == "level.valley").ToArray();

        var jungle_finished = finishedLevels.Where(x => jungle_levels.FirstOrDefault(y => y.name == x.name) != null).ToArray();
        var savana_finished = finishedLevels.Where(x => savana_levels.FirstOrDefault(y => y.name == x.name) != null).ToArray();
        var mountain_finished = finishedLevels.Where(x => mountain_levels.FirstOrDefault(y => y.name == x.name) != null).ToArray();
        var valley_finished = finishedLevels.Where(x => valley_levels.FirstOrDefault(y => y.name == x.name) != null).ToArray();

        // A saved level name that no longer has a node in the scene is skipped.
        var stars = finishedLevels.Where(x => x.lessFailedHits == 0).Select(x => all_levels.FirstOrDefault(y => y.name == x.name)).Where(x => x != null).ToArray();

        // Example: 12 starred levels among 48 map nodes give 0.25.
        var progress_all = (float)stars.Length / all_levels.Length;

        var progress_jungle = (float)jungle_finished.Length / jungle_levels.Length;
        var progress_savana = (float)savana_finished.Length / savana_levels.Length;
        var progress_mountain = (float)mountain_finished.Length / mountain_levels.Length;
        var progress_valley = (float)valley_finished.Length / valley_levels.Length;
    }

    /// <summary>
    /// Shows the first-time cookie tutorial for three real seconds while the game is paused;
    /// WaitForSecondsRealtime is used because scaled waits do not advance at time scale 0.
    /// </summary>
    IEnumerator WaitForCookieAnimation()
    {
        var oldTimeScale = Time.timeScale;
        firstTimeCookieTutorial.SetActive(true);

        Time.timeScale = 0;
        yield return new WaitForEndOfFrame();
        yield return new WaitForSecondsRealtime(3f);
        Time.timeScale = 1;
        firstTimeCookieTutorial.SetActive(false);
    }

    /// <summary>
    /// Looked up again on every access, so it needs IngameHUD.instance and a child named Fill under
    /// the cookie booster button.
    /// </summary>
    Image CookieBoosterFill { get { return IngameHUD.instance.cookieBoosterButton.transform.Find("Fill").GetComponent<Image>(); } }

    /// <summary>
    /// The fill is the charge over the skin's hits, capped at 1, so a charge of 3 with 5 hits gives
    /// 0.6. Reaching full charge lights the shine. The first time, it also pauses the game and
    /// starts the tutorial coroutine, and it clears isFirstTimeCookie so the tutorial runs once
    /// until progress is reset.
    /// </summary>
    public void UpdateCookieFill(Skin2DWithEffect skin)
    {
        int clamp = Mathf.Min(_cookieCharge, skin.hits);

        CookieBoosterFill.fillAmount = (float)clamp / skin.hits;

        if (onCookieActiveShine != null && CookieBoosterFill.gameObject.activeInHierarchy)
        {
            if (clamp >= skin.hits)
            {
                onCookieActiveShine.gameObject.SetActive(true);
                if (isFirstTimeCookie)
                {
                    Time.timeScale = 0;
                    isFirstTimeCookie = false;
                    StartCoroutine(WaitForCookieAnimation());
                }
            }
            else
            {
                onCookieActiveShine.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Adds one charge, capped at the skin's hits. The sound and shine fire only on the step that
    /// fills the charge: with 5 hits, going from 4 to 5 plays them, while further cookies leave the
    /// charge at 5 silently.
    /// </summary>
    public void AddCookie(Skin2DWithEffect skin)
    {
        int value = _cookieCharge + 1;
        value = Mathf.Min(value, skin.hits);

        if (value == skin.hits && _cookieCharge != skin.hits)
        {
            if (onCookieComplete != null && onCookieComplete.gameObject.activeInHierarchy)
            {
                onCookieComplete.GetComponent<AudioSourceWrapper>().Play();
            }
            if (onCookieActiveShine != null)
            {
                onCookieActiveShine.gameObject.SetActive(true);
            }
        }

        _cookieCharge = value;

        UpdateCookieFill(skin);
    }

    /// <summary>
    /// Spends a full charge: it returns true and empties the charge only when the charge has
    /// reached the skin's hits, and otherwise leaves it untouched and returns false.
    /// </summary>
    public bool UseCookie(Skin2DWithEffect skin)
    {
        if (_cookieCharge >= skin.hits)
        {
            _cookieCharge = 0;

            UpdateCookieFill(skin);

            if (onCookieActiveShine != null)
            {
                onCookieActiveShine.gameObject.SetActive(false);
            }

            return true;
        }

        return false;
    }

    public LocalizedText[] softCurrencyText;

    float _softCurrency;

    /// <summary>
    /// Pushes the current currency into every localized text as its format argument; the
    /// softCurrency setter calls this, so the display follows each change.
    /// </summary>
    public void UpdateTextField()
    {
        foreach (var i in softCurrencyText)
        {
            i.formatArguments = new object[] { currency };
        }
    }

    float softCurrency
    {
        get
        {
            return _softCurrency;
        }
        set
        {
            _softCurrency = value;
            UpdateTextField();
        }
    }

    int _cookieCharge;

    public float currency { get { return softCurrency; } set { softCurrency = value; } }

    /// <summary>
    /// Searches the shop buttons under the main camera for the one whose shopItemID matches
    /// currentSelectedSkin and returns that button's skin. When none matches, it returns the first
    /// button's skin. The loop increments x before testing, so it stops with x on the matching
    /// index.
    /// </summary>
    public Skin2DWithEffect SelectedSkin
    {
        get
        {
            var allShopItems = Camera.main.GetComponentsInChildren<ShopButton2D>(true);

            bool found = false;
            
            int x = -1;

            while(x < allShopItems.Length - 1 && !found)
            {
                x++;
                if (allShopItems[x].shopItemID == currentSelectedSkin)
                    found = true;
            } 

            if (found)
            {
                return allShopItems[x].skin2D;
            }
            else
            {
                return allShopItems[0].skin2D;
            }
        }
    }

    /// <summary>
    /// Replaces progress with one default entry per map node, then refreshes every node. The new
    /// entries keep their MaxValue starting stats, so none of them count as a zero-failure star,
    /// and setting usedCheats keeps this state from being saved.
    /// </summary>
    public void UnlockAllLevelsCheat()
    {
        usedCheats = true;
        var allInfos = Camera.main.GetComponentsInChildren<PathGraphNodeInfo>(true);

        finishedLevels.Clear();

        for (int i = 0; i < allInfos.Length; i++)
        {
            // The lookup keeps duplicate node names from adding a second entry.
            var result = finishedLevels.Find(x => x.name == allInfos[i].gameObject.name);
            if (result == null)
            {
                finishedLevels.Add(new FinishLevelStatistics(allInfos[i].gameObject.name));
            }

        }

        for (int i = 0; i < allInfos.Length; i++)
        {
            allInfos[i].OnMapProgressUpdate();
        }
    }

    /// <summary>
    /// Clears the currency, cookie charge, last played level, purchases and finished levels, and
    /// re-enables the cookie tutorial, then refreshes the map nodes. rateStartups and
    /// currentSelectedSkin are left as they are. usedCheats is cleared before SaveGame because
    /// SaveGame skips writing while it is set.
    /// </summary>
    public void ResetProgress()
    {
        _cookieCharge = 0;
        softCurrency = 0;
        lastPlayedLevel = string.Empty;
        isFirstTimeCookie = true;

        boughtItemIds.Clear();

        finishedLevels.Clear();

        var pathInfos = Camera.main.GetComponentsInChildren<PathGraphNodeInfo>(true);
        for (int i = 0; i < pathInfos.Length; i++)
        {
            pathInfos[i].OnMapProgressUpdate();
        }

        usedCheats = false;

        SaveGame();
    }

    /// <summary>
    /// Any added money marks the session as cheated, so SaveGame writes nothing afterwards.
    /// </summary>
    public void AddMoney(int ammount)
    {
        usedCheats = true;
        softCurrency += ammount;
    }

    public void ResetPurchases()
    {
        UnityEngine.Purchasing.UnityPurchasing.ClearTransactionLog();
    }

    public void AddMoneyCheat()
    {
        usedCheats = true;
        softCurrency += 1000;
    }

    /// <summary>
    /// First step of loading: opens the slot with conflicts resolved in favor of the copy with the
    /// longest played time, then OnGameLoadedMetadata and OnGameLoadedBytes follow as callbacks.
    /// </summary>
    void LoadGame()
    {
        var platform = Social.Active as GooglePlayGames.PlayGamesPlatform;

        var savedGame = platform.SavedGame;
        savedGame.OpenWithAutomaticConflictResolution(saveGameFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnGameLoadedMetadata);
    }

    /// <summary>
    /// On success it reads the slot's bytes. On failure it hides the load blocker here, because
    /// OnGameLoadedBytes won't run to hide it.
    /// </summary>
    void OnGameLoadedMetadata(SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
        if(status == SavedGameRequestStatus.Success)
        {
            var platform = Social.Active as GooglePlayGames.PlayGamesPlatform;

            var savedGame = platform.SavedGame;

            savedGame.ReadBinaryData(metadata, OnGameLoadedBytes);
        }else if(gameLoadLocker != null)
        {
            gameLoadLocker.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Parses the ASCII text written by SaveGameWrite: rows are split on ';' and fields on ',', and
    /// the first field names the row. Rows without a value are skipped, and so is the version row,
    /// which has no branch here. Example: 'softCurrency,120;' sets the currency to 120 and
    /// refreshes the texts.
    /// </summary>
    void LoadData(byte[] bytes)
    {
        char[] rowSplitter = { ';' };
        char[] splitter = { ',' };

        string lines = Encoding.ASCII.GetString(bytes);

        string[] rows = lines.Split(rowSplitter, StringSplitOptions.RemoveEmptyEntries);

        for (int r = 0; r < rows.Length; r++)
        {
            string[] result = rows[r].Split(splitter, StringSplitOptions.RemoveEmptyEntries);

            var id = result[0];

            if (result.Length <= 1)
                continue;

            if (id == "cookieCharge")
            {
                int value;
                // An unreadable number sets the charge to 0, while an unreadable rateStartups
                // below keeps its current value.
                if (!int.TryParse(result[1], out value))
                    value = 0;

                _cookieCharge = value;
            }

            if (id == "rateStartups")
            {
                int value;
                if (int.TryParse(result[1], out value))
                    rateStartups = value;
            }

            if (id == "lastPlayedLevel")
            {
                lastPlayedLevel = result[1];
            }

            if (id == "softCurrency")
            {
                int money;
                if (!int.TryParse(result[1], out money))
                    money = 0;

                softCurrency = money;
            }

            if (id == "isFirstTimeCookie")
            {
                bool isFirstTimeCookie = false;
                // A value that isn't a valid bool turns the tutorial back on.
                if (!bool.TryParse(result[1], out isFirstTimeCookie))
                    isFirstTimeCookie = true;

                this.isFirstTimeCookie = isFirstTimeCookie;
            }

            if (id == "currentSelectedSkin")
            {
                currentSelectedSkin = result[1];
            }

            if (id == "boughtItemIds")
            {
                for (int i = 1; i < result.Length; i++)
                {
                    boughtItemIds.Add(result[i]);
                }
            }

            // The fields after the id are key/value pairs, and a name key starts a new entry that
            // the following keys fill. A final key without a value is dropped by the loop bound.
            // Because the setters compare against MaxValue or MinValue defaults, each parsed value
            // is stored as read, so 'finishedLevels,name,A,bestTime,12.5' gives A a best time of
            // 12.5.
            if (id == "finishedLevels")
            {
                FinishLevelStatistics currentLevel = null;

                for (int i = 1; i < result.Length - 1; i += 2)
                {
                    string key = result[i];
                    string value = result[i + 1];

                    if (key == "name")
                    {
                        currentLevel = new FinishLevelStatistics(value);
                        finishedLevels.Add(currentLevel);
                    }

                    if (key == "bestTime")
                    {
                        // Invariant culture matches the writer, so the decimal point parses the
                        // same on any device locale.
                        currentLevel.bestTime = float.Parse(value, CultureInfo.InvariantCulture);
                    }

                    if (key == "totalShots")
                    {
                        currentLevel.totalShots = Int32.Parse(value);
                    }

                    if (key == "lessFailedHits")
                    {
                        currentLevel.lessFailedHits = Int32.Parse(value);
                    }

                    if (key == "lessDistanceWalked")
                    {
                        currentLevel.lessDistanceWalked = Int32.Parse(value);
                    }

                    if(key == "maxCombo")
                    {
                        currentLevel.maxCombo = Int32.Parse(value);
                    }
                }
            }
        }
    }

    /// <summary>
    /// After parsing, the rating counter is advanced and saved so that it carries across launches;
    /// the load blocker is hidden whatever the status.
    /// </summary>
    void OnGameLoadedBytes(SavedGameRequestStatus status, byte[] bytes)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            LoadData(bytes);
            if (isRateEnabled)
            {
                // The rate dialog appears on every third startup that loads successfully, and then
                // the counter restarts at 3.
                rateStartups--;

                if (rateStartups == 0)
                {
                    rateStartups = 3;
                    Camera.main.GetComponent<Animator>().SetTrigger("RateGame");
                }
                SaveGame();
            }
        }

        if(gameLoadLocker != null)
        {
            gameLoadLocker.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Produces the ';'-separated rows that LoadData reads, and all finished levels share one row
    /// as repeated key/value pairs. The isFirstTimeCookie row starts with a comma, which the
    /// parser's empty-entry removal drops.
    /// </summary>
    void SaveGameWrite(StreamWriter writer)
    {
        writer.AutoFlush = true;
        writer.Write("version," + version.strValue + ";");
        writer.Write("finishedLevels");
        for (int i = 0; i < finishedLevels.Count; i++)
        {
            writer.Write(",name," + finishedLevels[i].name);
            writer.Write(",bestTime," + finishedLevels[i].bestTime.ToString(CultureInfo.InvariantCulture));
            writer.Write(",totalShots," + finishedLevels[i].totalShots);
            writer.Write(",lessFailedHits," + finishedLevels[i].lessFailedHits);
            writer.Write(",lessDistanceWalked," + finishedLevels[i].lessDistanceWalked);
            writer.Write(",maxCombo," + finishedLevels[i].maxCombo);
        }
        writer.Write(";");

        writer.Write(string.Format("cookieCharge,{0};", _cookieCharge));
        writer.Write(string.Format("rateStartups,{0};", rateStartups));
        writer.Write(string.Format("lastPlayedLevel,{0};", lastPlayedLevel));
        writer.Write(string.Format("softCurrency,{0};", softCurrency));
        writer.Write(string.Format("currentSelectedSkin,{0};", currentSelectedSkin));
        writer.Write(string.Format(",isFirstTimeCookie,{0};", isFirstTimeCookie));

        writer.Write("boughtItemIds");
        for (int i = 0; i < boughtItemIds.Count; i++)
        {
            writer.Write("," + boughtItemIds[i]);
        }
        writer.Write(";");
    }

    /// <summary>
    /// Serializes through the given writer into memory and commits the bytes together with the
    /// played time and a description. The commit result is ignored, and the realtime mark is
    /// updated right after the commit call.
    /// </summary>
    void OnSaveGame(ISavedGameMetadata save, Action<StreamWriter> OnWriteFile)
    {
        var platform = Social.Active as GooglePlayGames.PlayGamesPlatform;

        var savedGame = platform.SavedGame;

        // Adds the realtime since the last save of this session to the stored played time, and
        // that total decides which copy wins a conflict.
        var sgmBuilder = new SavedGameMetadataUpdate.Builder()
            .WithUpdatedPlayedTime(save.TotalTimePlayed.Add(TimeSpan.FromSeconds(Time.realtimeSinceStartup - realtimeAtLastSave)))
            .WithUpdatedDescription("Saved " + DateTime.Today + " at " + DateTime.Now);

        var sgm = sgmBuilder.Build();

        var memoryStream = new MemoryStream();

        var streamWriter = new StreamWriter(memoryStream);

        OnWriteFile.Invoke(streamWriter);

        memoryStream.Seek(0, SeekOrigin.Begin);

        savedGame.CommitUpdate(save, sgm, memoryStream.ToArray(), (status, metadata) => { });
        realtimeAtLastSave = Time.realtimeSinceStartup;
    }

    void OnOpenSavedGame(SavedGameRequestStatus status, ISavedGameMetadata metadata)
    {
        if (status == SavedGameRequestStatus.Success)
        {
            OnSaveGame(metadata, SaveGameWrite);
        }
    }

    /// <summary>
    /// Does nothing once cheats have been used in this session; otherwise it opens the slot, and
    /// OnOpenSavedGame writes it only if the open succeeds.
    /// </summary>
    public void SaveGame()
    {
        if (usedCheats)
            return;

        var platform = Social.Active as GooglePlayGames.PlayGamesPlatform;

        var savedGame = platform.SavedGame;
        savedGame.OpenWithAutomaticConflictResolution(saveGameFileName, DataSource.ReadCacheOrNetwork, ConflictResolutionStrategy.UseLongestPlaytime, OnOpenSavedGame);
    }

	// Use this for initialization
	void Start ()
    {
        LoadGame();
        
        // Shows the currency before the asynchronous load arrives; LoadData refreshes the texts
        // again when it sets the currency.
        UpdateTextField();	
	}
}
