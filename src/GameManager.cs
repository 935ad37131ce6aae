/*
 * Runs as one persistent game object that loads prefabs, sprites, skin and skill configs and saved
 * player data at startup, then serves the rest of the game as a shared store of tuning values and
 * player progress. Most persistent state lives in PlayerPrefs, and most setters write through on
 * every change, so the fields and the saved keys stay in step. Unity IAP purchases are matched to
 * rewards and to one-shot callbacks by their position in the product catalog. At game over, a
 * chain tries a revive panel, then a rate prompt, then an interstitial ad, and stops at the first
 * one that opens. The other methods handle scene loading with per-scene hooks, remote-config
 * promos and shares, daily sign-in, cage timers, and a server-backed activity with puzzle pieces
 * and ranks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

// The GameManager takes care of everything from handling Purchasers to Social, loading and saving game, switching scenes, opening panels etc.
public class GameManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Set by the first Awake that finds it null; any later GameManager destroys its own
    /// GameObject, so this always points at the surviving object.
    /// </summary>
    public static GameManager instance;
    #region Variables

    // Configs

    // Pro tip: The toggles below are controlling the way you test the game in your editor, you'd better turn all off before compiling
    public bool clearPrefs;
    /// <summary>
    /// Copied into Debug.logger.logEnabled in Awake, so turning it off silences every Debug.Log
    /// call, the IAP and rate traces here included.
    /// </summary>
    public bool debug = true;
    public bool debugAI;
    public bool playerOnly;
    public bool useNativeShare;
    public bool saveSkinConfigs;
    public bool invincible;
    /// <summary>
    /// A value above zero replaces the saved coin balance at load; the default -1, or 0, keeps the
    /// saved balance.
    /// </summary>
    public int testCoins = -1;

    public AudioClip[] audioClips;
    public GameObject snakePrefab;
    public GameObject headPrefab;
    public GameObject bodyPrefab;
    public GameObject foodPrefab;
    public GameObject bulletPrefab;
    public GameObject loadingPanelPrefab;
    public GameObject toastPrefab;
    public GameObject coinHintPrefab;
    public GameObject killsHintPrefab;
    public GameObject comboHintPrefab;
    /// <summary>
    /// Filled by LoadPanelPrefabs from every GameObject under Resources "Panels", keyed by prefab
    /// name.
    /// </summary>
    public Dictionary<string, GameObject> panelPrefabs;

    public int bestScore;
    public int bestKills;

    public SkillConfig[] skillConfigs;
    /// <summary>
    /// Built in LoadConfigs from skinConfigs, keyed by skin name; each Skin is given its position
    /// in the config array as its index.
    /// </summary>
    public Dictionary<string, Skin> skins = new Dictionary<string, Skin>();
    /// <summary>
    /// Groups skins by their level value; after loading, each list holds its skins in reverse
    /// config order.
    /// </summary>
    public Dictionary<int, List<Skin>> levelSkins = new Dictionary<int, List<Skin>>();
    /// <summary>
    /// Holds every skin whose type is 3; these are the skins bought with pieces during the activity
    /// and counted in puzzleCountDir.
    /// </summary>
    public List<Skin> puzzleSkins = new List<Skin>();
    public Dictionary<string, Sprite> skinSprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Number of sprite sheets LoadSkins reads, named Skins/skin1 up to Skins/skin plus this
    /// number.
    /// </summary>
    public int skinSpriteSheets = 1;

    public SkinConfig[] skinConfigs;
    /// <summary>
    /// JSON text that replaces the inspector's skinConfigs array at load, unless the editor save
    /// toggle is on.
    /// </summary>
    public TextAsset skinConfigsText;

    public Dictionary<string, GameObject> prefabs;

    // Player

    public string playerName;
    /// <summary>
    /// Marker skin name meaning "pick a random unlocked skin"; it is also the default name of a new
    /// SkinConfig.
    /// </summary>
    public const string RANDOM_SKIN = "random";
    public int playerSkillId;
    public int playerCoins;
    /// <summary>
    /// Names of unlocked skins; LoadPlayerData refills it from the per-skin PlayerPrefs counters
    /// and removes RANDOM_SKIN from it.
    /// </summary>
    public List<string> unlockedSkins;

    /// <summary>
    /// Either a real skin name or RANDOM_SKIN; it is saved under PLAYER_SKIN by SelectSkin.
    /// </summary>
    public string playerSkinName = RANDOM_SKIN;

    public TextAsset snakeNamesTextEN;
    public TextAsset snakeNamesTextCN;
    public TextAsset snakeNamesTextCT;
    /// <summary>
    /// One name per line of the snake names text for the current language, set in LoadConfigs.
    /// </summary>
    public string[] snakeNames { get; set; }

    public float coinConsumeInterval = 0.5f;
    public float coinItemWidth = 220.0f;
    public float skillConsumeInterval = 0.5f;
    public float skillConsumeCannonInterval = 0.05f;
    public float skillItemWidth = 220.0f;
    public float skinItemWidth = 220.0f;
    public float skinItemHeight = 120.0f;
    public int numSkinColumns = 3;
    public int initUnlockSkins = 9;

    public float comboInterval = 10;

    public Color[] foodColors;

    public Vector3 shadowOffset = new Vector3(0, -0.1f, 0);

    public bool soundOn = true;

    // World

    public float worldRadius = 16;
    /// <summary>
    /// RandomPosition keeps spawns this far inside worldRadius on each axis.
    /// </summary>
    public float worldPadding = 1;

    // Snake

    public int initLength = 5;
    public int maxLength = 105;
    public float moveSpeed = 4;
    public float suckSpeed = 6;
    public float rushScale = 2;
    public float maxTurnAngle = 10;
    public float minTurnAngle = 5;
    public float initScale = 1;
    public float maxScale = 2;
    public float growSpeed = 0.5f;
    public float slowSpeed = 0.03f;
    public float shrinkSpeed = 0.1f;
    public float chargeScale = 1.1f;
    public float bodyWeight = 5;

    /// <summary>
    /// Each skill unlock raises these starting counts through the maxSneakCount, maxCannonCount and
    /// maxSmartCount properties; baseCannonCount also serves as the game mode flag.
    /// </summary>
    public int baseSneakCount = 1;
    public int baseCannonCount = 0;
    public int baseSmartCount = 2;

    public float probeDistance = 1.0f;
    public float probeDistanceScale = 0.5f;
    public float probeScale = 2;
    public float radarScale = 6;

    public float safeDistance = 0.3f;
    public float bornDistance = 5;
    public float initTrackInterval = 0.08f;
    public float maxTrackInterval = 0.12f;
    public float scanInterval = 0.5f;

    // Food

    public float minFoodScale = 0.8f;
    /// <summary>
    /// RandomFoodScale draws uniformly between minFoodScale and this value.
    /// </summary>
    public float maxFoodScale = 2.4f;
    public Sprite foodSprite;
    public Sprite coinSprite;

    // Corpse

    public float corpseScale = 2.5f;

    // Bullet

    public float scoreScale = 5;
    public float bulletLifeTime = 10;

    // AI

    public float evadeTriesLimit = 3;
    public float evadeTimeLimit = 2;
    public float defendTimeLimit = 3;
    public float defendFireInterval = 0.3f;

    // Coins

    public float killsGainCoinsRatio = 1;
    public float scoreGainCoinsRatio = 0.01f;

    // Skin

    public Color sneakColor = new Color(1, 1, 1, 0.5f);

    // Settings

    public int interstitialShowThreshold = 3;
    /// <summary>
    /// The two query strings differ only in the device key name, uid versus id; promo calls use the
    /// first and share and activity calls the second.
    /// </summary>
    public string uidParams { get { return "?uid=" + EzIds.deviceID + "&package=" + EzIds.appID; } }
    public string idParams { get { return "?id=" + EzIds.deviceID + "&package=" + EzIds.appID; } }

    // Prefs keys

    private const string PLAY_TIMES = "PLAY_TIMES";
    /// <summary>
    /// Besides these keys, each skin and skill has its own counter under its own name, and each
    /// puzzle skin keeps its pieces under its name plus "_piece". Names in the configs must
    /// therefore not clash with these keys.
    /// </summary>
    private const string PLAY_NM_TIMES = "PLAY_NM_TIMES";
    private const string PLAYER_NAME = "PlayerName";
    private const string PLAYER_SKIN = "PlayerSkin";
    private const string PLAYER_SKILL = "PlayerSkill";
    private const string PLAYER_COINS = "PlayerCoins";
    private const string PLAYER_COINS_UPDATE = "PlayerCoins_update";
    private const string PLAYER_RATED = "PlayerRated";
    private const string PLAYER_RATED_VERSION = "PlayerRatedVersion";
    private const string BEST_SCORE = "BestScore";
    private const string BEST_KILL = "BestKill";
    private const string NO_ADS = "NO_ADS";
    private const string CHARGE_TIMES = "CHARGE_TIMES";

    // IAP

    private AudioSource audioSource;
    /// <summary>
    /// Set by OnPause and cleared by OnResume; UpdateRateStatus reads it to time how long the
    /// player stayed away for rating.
    /// </summary>
    public bool paused;
    public int gameOverCount;
    private ProductCatalog catalog;
    private ProductCatalogItem[] products;
    /// <summary>
    /// Stays null until Unity IAP calls OnInitialized; PurchaseProduct and GetProduct check it
    /// before they use it.
    /// </summary>
    private IStoreController controller;
    private IExtensionProvider extensions;
    /// <summary>
    /// Runs parallel to products: each catalog index holds at most one pending pair of callbacks,
    /// which is cleared after it fires.
    /// </summary>
    private PurchaseEvent[] purchaseEvents;
    /// <summary>
    /// Reverse lookup from product id to catalog index, built once in InitIAP.
    /// </summary>
    private Dictionary<string, int> productIdToIndex;
    /// <summary>
    /// One-shot restore callbacks; OnTransactionsRestored nulls each one after calling it.
    /// </summary>
    private Action onRestoreSucceeded;
    private Action onRestoreFailed;

    // Social
    public const string leaderboard_score = "LEADERBOARD_SCORE_ID";
    public const string leaderboard_kills = "LEADERBOARD_KILLS_ID";

    // Loading
    public string targetScene;
    /// <summary>
    /// True while LoadSceneAsync runs; LoadScene drops any request made during that time instead of
    /// queuing it.
    /// </summary>
    private bool loadingScene;

    // Ad
    public int backHomeTimes;

    // Panel
    public bool canRevive;
    /// <summary>
    /// Counts revive offers in the current run; ResetReviveCount clears it, and CheckRevive
    /// compares it with the remote maximum.
    /// </summary>
    private int reviveCount;
    /// <summary>
    /// Set by OnGameStart and reset by CheckAds whenever it tries an interstitial, so it marks
    /// either the game start or the last ad attempt.
    /// </summary>
    private float gameStartTime;
    /// <summary>
    /// Game overs in this session, not saved; CheckAds, CheckRate and CheckFreeTrial schedule from
    /// it.
    /// </summary>
    public int gameOverTimes;

    // Rate
    public Dictionary<string, int> puzzleCountDir;
    /// <summary>
    /// Tracks a rate jump through Jumping, Paused and Resumed; see UpdateRateStatus.
    /// </summary>
    private JumpStatus rateStatus;
    /// <summary>
    /// Holds the moment of pausing while the player is away, and is then overwritten with the time
    /// spent away.
    /// </summary>
    private float rateTime;
    /// <summary>
    /// Rate prompts shown this session; it is not saved, so the remote cap applies again after each
    /// launch.
    /// </summary>
    private int rateCount;
    private Action onRateSucceeded;
    private Action onRateFailed;

    // Promo
    private int promoIndex;
    /// <summary>
    /// Times each promo has been shown this session, indexed like the remote promo arrays.
    /// </summary>
    private int[] promoCounts;
    private const string promoApiUrl = "http://share.game.example/excitation";

    // Share
    public ShareVirusResult shareVirusResult = new ShareVirusResult();

    // FreeTrial
    public bool freeTrialOpened;
    /// <summary>
    /// Skill index 2 is the one CheckFreeTrial tests and product index 1 unlocks.
    /// </summary>
    public int freeTrialSkillId = 2;
    public float maxFreeTrialTime = 60;

    // Cage
    public bool cageOpened = true;
    public const string OPEN_CAGE_COUNT = "OPEN_CAGE_COUNT";
    /// <summary>
    /// Starting value of the cage skin countdown, and the value restored when the saved countdown
    /// is negative.
    /// </summary>
    public int cageGetSkinTimes = 10;
    public int cageGetSkinHint = 5;
    public const string CAGE_Skin_COUNTDOWN = "CAGE_Skin_COUNTDOWN";
    public const string LAST_FREE_CASE_TIME = "LAST_FREE_CASE_TIME";
    /// <summary>
    /// Minutes added to the current time to set the first nextFreeTime when none is saved.
    /// </summary>
    public int freeCaseTime = 15;
    public int maxFreeOpenCageCount;
    int _openCageCount;
    int _skinCountdown;
    /// <summary>
    /// A DateTime in DateTime.ToBinary form, saved as a decimal string under LAST_FREE_CASE_TIME.
    /// </summary>
    long _nextFreeTime;

    // SkinSkill
    public GameObject skinSkillDescPrefab;
    public float skinSkillSpeed = 1.1f;
    public float skinSkillfood = 1.1f;
    public float skinSkillConsume = 0.75f;
    public int skinSkillLength = 5;
    public Color skinPuzzleColor;
    public Color skinPuzzleTextColor;
    public Sprite skinPuzzleSprite;
    public Color[] skinLevelColors;
    public Color[] skinLevelLabelColors;
    public string[] skinLevelLabelTexts;

    // Operation
    public OperationMode operationMode;

    /// <summary>
    /// Saved as 0 for LEFT and 1 for RIGHT; at load, any value other than 0 reads as RIGHT.
    /// </summary>
    const string OPERATION_MODE = "OperationMode";
    static string LAST_SIGN_TIME = "last_sign_time";
    static string CONTINUOUS_SIGN_COUNT = "continuous_sign_count";
    /// <summary>
    /// Days of sign-in in a row; IsSignedToday resets it to 0 when the last sign-in is older than
    /// yesterday.
    /// </summary>
    int _continuousSignCount;

    // NMSnake

    public bool showNM { get { return PlayerPrefs.GetInt(SHOW_NM_MODE, 0) == 1 ? true : false; } set { PlayerPrefs.SetInt(SHOW_NM_MODE, value ? 1 : 0); } }

    /// <summary>
    /// Default radius and padding for NMRandomPosition when a caller passes 0 or -1.
    /// </summary>
    public float NM_worldRadius = 25;
    public float NM_worldPadding = 1;
    public const string SHOW_NM_MODE = "SHOW_NM_MODE";

    // Activity
    public bool activityOpen;

    public GameObject bossPrefab;

    public int bloodNormal = 1;
    public int bloodBoss = 3;
    public int bossInitLength = 20;
    public float bossInitScale = 1.5f;

    /// <summary>
    /// PlayerPrefs keys for the last activity rank and the total length reported back by
    /// PostActivityRank.
    /// </summary>
    public const string LAST_RANK = "LAST_RANK";
    public const string ALL_LENGTH = "ALL_LENGTH";

    #endregion

    #region Properties

    /// <summary>
    /// For RANDOM_SKIN, each read draws a new random unlocked skin, so two reads can return
    /// different skins; otherwise the name must be a key in skins.
    /// </summary>
    public Skin playerSkin
    {
        get
        {
            return skins[playerSkinName == RANDOM_SKIN ? randomPlayerSkinName : playerSkinName];
        }
    }

    /// <summary>
    /// Needs at least one unlocked skin: Random.Range(0, 0) returns 0, and index 0 of an empty list
    /// throws.
    /// </summary>
    public string randomPlayerSkinName
    {
        get
        {
            return unlockedSkins[UnityEngine.Random.Range(0, unlockedSkins.Count)];
        }
    }

    /// <summary>
    /// playerSkillId must be a valid index into skillConfigs.
    /// </summary>
    public SkillConfig playerSkill
    {
        get
        {
            return skillConfigs[playerSkillId];
        }
    }

    public SkillConfig randomSkill
    {
        get
        {
            return skillConfigs[UnityEngine.Random.Range(0, skillConfigs.Length)];
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so only skill 0 or skill 1 can come out.
    /// </summary>
    public SkillConfig randomSkill2
    {
        get
        {
            return skillConfigs[UnityEngine.Random.Range(0, 2)];
        }
    }

    /// <summary>
    /// Unlocking skill 2 adds one sneak snake; for example, a base of 1 gives 2.
    /// </summary>
    public int maxSneakCount
    {
        get
        {
            int result = baseSneakCount;
            if (IsSkillUnlocked(2))
                result++;
            return result;
        }
    }

    public int maxCannonCount
    {
        get
        {
            int result = baseCannonCount;
            if (IsSkillUnlocked(1))
                result++;
            return result;
        }
    }

    /// <summary>
    /// Each of skills 1 and 2 adds one; with the base of 2 and both unlocked the result is 4.
    /// </summary>
    public int maxSmartCount
    {
        get
        {
            int result = baseSmartCount;
            if (IsSkillUnlocked(1))
                result++;
            if (IsSkillUnlocked(2))
                result++;
            return result;
        }
    }

    /// <summary>
    /// Start sets this to true; other code reads and clears it.
    /// </summary>
    public bool showFreeCoin
    {
        get;
        set;
    }

    /// <summary>
    /// Saved as 1 or 0 under NO_ADS; product index 0 sets it, and CheckAds skips interstitials
    /// while it is true.
    /// </summary>
    public bool noAds
    {
        get
        {
            return PlayerPrefs.GetInt(NO_ADS, 0) == 1;
        }
        set
        {
            PlayerPrefs.SetInt(NO_ADS, value ? 1 : 0);
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Only the first instance runs setup. PlayerPrefs may be wiped first when clearPrefs is on,
    /// and localization is initialized before LoadConfigs picks the snake names language.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            Debug.logger.logEnabled = debug;

            if (clearPrefs)
                EzPrefs.DeleteAll();

            // Init localization
            Localization.Init();
            // Init image loader
            EzImageLoader.Init();

            StartCheckActivity();
            CheckPiece();

            GoogleAnalyticsV4.instance.sampleFrequency = 10;

            // Sends the promo mark-complete request with no callbacks, so nothing here reads the
            // reply.
            StartCoroutine(EzRestApi.Post(promoRewardMarkUrl, null, null));
            StartCoroutine(EzRemoteConfig.Init(OnInitConfig));
            // Sized from whatever promoUrls holds at this moment; OnInitConfig builds a new array
            // once remote config arrives, which sets every count back to zero.
            promoCounts = new int[EzRemoteConfig.promoUrls.Length];

            // Keeps the manager alive across scene loads; a copy placed in a later scene meets the
            // else branch and destroys itself.
            DontDestroyOnLoad(gameObject);
            instance = this;

            // Order matters: LoadConfigs needs foodPrefab for SetNormalMode, ValidateConfig checks
            // the configs LoadConfigs read from JSON, and LoadPlayerData walks skinConfigs and
            // puzzleSkins, which only exist afterwards.
            LoadPrefabs();
            LoadSkins();
            LoadConfigs();
            ValidateConfig();

            LoadPlayerData();
            LoadPanelPrefabs();

            // Runs the promo check every time a Home scene load finishes through LoadSceneAsync.
            AddSceneAction("Home", OnBackHome);

            InitIAP();
            InitGooglePlayGameService();
            Application.targetFrameRate = 60;

        }
        else if (instance != this) // Avoid reloading scene reinitialize
        {
            // Reached when a scene with its own GameManager loads after the first one was kept
            // alive.
            Destroy(gameObject);
        }

    }

    void Start()
    {
        // PlaySound and OnToggleSound use this AudioSource, taken from the same GameObject.
        audioSource = GetComponent<AudioSource>();
        showFreeCoin = true;

        // IsSignedToday can also reset the sign-in streak as a side effect before the panel opens.
        if (!IsSignedToday())
        {
            Panel.Open("SignPanel");
        }
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        Debug.Log("OnApplicationFocus: " + hasFocus);

        // Losing focus counts as a pause, while resuming happens only through
        // OnApplicationPause(false); leaving for the store page therefore starts the rate timer at
        // focus loss.
        if (!hasFocus)
            OnPause();

    }

    private void OnApplicationPause(bool pauseStatus)
    {
        Debug.Log("OnApplicationPause: " + pauseStatus);

        if (!pauseStatus)
        {
            // Resuming re-times any rate jump and asks the server about promo rewards again.
            OnResume();
            EzAds.OnResume();
        }
        else
        {
            EzAds.OnPause();
        }
    }

    private void OnApplicationQuit()
    {
        Debug.Log("OnApplicationQuit");
    }

    void OnResume()
    {
        paused = false;
        UpdateRateStatus();
        CheckPromoReward();
    }

    void OnPause()
    {
        paused = true;
        UpdateRateStatus();
    }

    /// <summary>
    /// After Activate, the Social leaderboard calls in this class go through Google Play Games.
    /// </summary>
    void InitGooglePlayGameService()
    {
        GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder()
            .Build();
        GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
        GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
        GooglePlayGames.PlayGamesPlatform.Activate();
    }

    /// <summary>
    /// Callback from remote config setup: it starts ads unless the remote config turns them off,
    /// resizes the promo counters, and starts caching remote images for promos and sharing.
    /// </summary>
    void OnInitConfig()
    {
        if (!EzRemoteConfig.noAds)
        {
            EzAds.Initialize(EzRemoteConfig.adInterstitialSources, EzRemoteConfig.adRewardedVideoSources);
        }

        promoCounts = new int[EzRemoteConfig.promoUrls.Length];

        StartCoroutine(EzImageLoader.CacheImages(EzRemoteConfig.promoImages));
        StartCoroutine(EzImageLoader.CacheImage(EzRemoteConfig.shareAppImage));
        StartCoroutine(EzImageLoader.CacheImage(EzRemoteConfig.shareScoreImage));

        // Shows the upgrade panel only when the config loaded online and the player is on the Home
        // scene.
        if (EzRemoteConfig.online && currentScene == "Home")
            OpenUpgrade();
    }

    /// <summary>
    /// Prefab names must be unique, because Dictionary.Add throws on a repeated key.
    /// </summary>
    void LoadPrefabs()
    {
        prefabs = new Dictionary<string, GameObject>();

        GameObject[] loadedPrefabs = Resources.LoadAll<GameObject>("Prefabs");

        foreach (GameObject prefab in loadedPrefabs)
            prefabs.Add(prefab.name, prefab);
    }

    /// <summary>
    /// Sprite names must be unique across all sheets, for the same Dictionary.Add reason.
    /// </summary>
    void LoadSkins()
    {
        // Load skins
        for (int i = 1; i <= skinSpriteSheets; i++)
        {
            Sprite[] loadedSprites = Resources.LoadAll<Sprite>("Skins/skin" + i);
            foreach (Sprite sprite in loadedSprites)
                skinSprites.Add(sprite.name, sprite);
        }


    }

    void LoadPanelPrefabs()
    {
        panelPrefabs = new Dictionary<string, GameObject>();

        GameObject[] loadedPrefabs = Resources.LoadAll<GameObject>("Panels");

        foreach (GameObject prefab in loadedPrefabs)
            panelPrefabs.Add(prefab.name, prefab);
    }

    /// <summary>
    /// In the editor with saveSkinConfigs on, it writes the inspector array to
    /// Resources/Texts/skinConfigs.txt as indented UTF-8 JSON; on every other run the JSON
    /// TextAsset replaces the array.
    /// </summary>
    void LoadConfigs()
    {
        // Load skin configs
        if (saveSkinConfigs && (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor))
        {
            // JsonUtility serializes objects, not bare arrays, so the array is wrapped in
            // SkinConfigs.
            SkinConfigs container = new SkinConfigs();
            container.skinConfigs = skinConfigs;

            string configsString = JsonUtility.ToJson(container, true);
            File.WriteAllText(Application.dataPath + "/Resources/Texts/skinConfigs.txt", configsString, Encoding.UTF8);
        }
        else
        {
            // From here on, skinConfigs is whatever the JSON holds, not what the inspector held.
            var container = JsonUtility.FromJson<SkinConfigs>(skinConfigsText.text);
            skinConfigs = container.skinConfigs;
        }

        // Init skins
        for (int i = 0; i < skinConfigs.Length; i++)
        {
            // The skin's index is its position in skinConfigs; skin names must be unique for
            // skins.Add.
            var skin = new Skin(i, skinConfigs[i]);
            skins.Add(skin.name, skin);

            if (levelSkins.ContainsKey(skin.level))
            {
                levelSkins[skin.level].Add(skin);
            }
            else
            {
                var list = new List<Skin>();
                list.Add(skin);
                levelSkins.Add(skin.level, list);
            }

            if (skin.type == 3)
            {
                puzzleSkins.Add(skin);
            }
        }

        // Lists were filled in config order, so after reversing, the last skin listed for each
        // level comes first.
        foreach (var level in levelSkins.Values)
        {
            level.Reverse();
        }

        // Load extra data
        if (Localization.GetLanguage() == "CN")
        {
            // Languages CN and CT have their own name lists; every other language uses the English
            // list. Each line becomes one name.
            snakeNames = snakeNamesTextCN.text.Split('\n');
        }
        else if (Localization.GetLanguage() == "CT")
        {
            snakeNames = snakeNamesTextCT.text.Split('\n');
        }
        else
        {
            snakeNames = snakeNamesTextEN.text.Split('\n');
        }
        // Starts every session in normal mode: no cannon snakes and the food sprite on foodPrefab.
        SetNormalMode();
    }

    /// <summary>
    /// Read from PlayerPrefs and saved on every access; LoadPlayerData adds one per launch.
    /// </summary>
    public int playTimes
    {
        get { return PlayerPrefs.GetInt(PLAY_TIMES, 0); }
        set { PlayerPrefs.SetInt(PLAY_TIMES, value); }
    }

    public int chargeTimes
    {
        get { return PlayerPrefs.GetInt(CHARGE_TIMES, 0); }
        set { PlayerPrefs.SetInt(CHARGE_TIMES, value); }
    }

    public int playNMTimes
    {
        get { return PlayerPrefs.GetInt(PLAY_NM_TIMES, 0); }
        set { PlayerPrefs.SetInt(PLAY_NM_TIMES, value); }
    }

    /// <summary>
    /// Counts the launch, restores scores, name, coins, skin and skill, then rebuilds the unlock
    /// list and the cage, operation mode and sign-in state from PlayerPrefs.
    /// </summary>
    void LoadPlayerData()
    {
        playTimes++;

        bestScore = PlayerPrefs.GetInt(BEST_SCORE);
        bestKills = PlayerPrefs.GetInt(BEST_KILL);
        playerName = PlayerPrefs.GetString(PLAYER_NAME, playerName);

        // For example, testCoins 500 shows 500 coins whatever was saved, and the flag check below
        // then saves 5000 on a first run.
        playerCoins = testCoins > 0 ? testCoins : PlayerPrefs.GetInt(PLAYER_COINS, 0);
        // Runs once per install: the flag is set first, then the balance is saved at ten times its
        // value, for example 30 becomes 300.
        if (PlayerPrefs.GetInt(PLAYER_COINS_UPDATE, 0) == 0)
        {
            PlayerPrefs.SetInt(PLAYER_COINS_UPDATE, 1);
            UpdatePlayerCoins(playerCoins * 10);
        }
        playerSkinName = PlayerPrefs.GetString(PLAYER_SKIN, playerSkinName);
        playerSkillId = PlayerPrefs.GetInt(PLAYER_SKILL, playerSkillId);


        // A skin counts as unlocked if its PlayerPrefs counter is above zero; locked skins that
        // cost 0 are unlocked here for free and added to the list by UnlockSkin.
        foreach (var skinConfig in skinConfigs)
        {
            if (IsSkinUnlocked(skinConfig.name))
                unlockedSkins.Add(skinConfig.name);
            else if (skinConfig.cost == 0)
                UnlockSkin(skinConfig.name);
        }

        // A config still named RANDOM_SKIN could be unlocked by the loop above; removing it keeps
        // randomPlayerSkinName limited to real skins.
        unlockedSkins.Remove(RANDOM_SKIN);

        // Skill 0 is always unlocked, and UnlockSkill also selects it, which overrides the loaded
        // skill only on a run where it was still locked.
        if (!IsSkillUnlocked(0))
            UnlockSkill(0);

        _openCageCount = PlayerPrefs.GetInt(OPEN_CAGE_COUNT, 0);
        _skinCountdown = PlayerPrefs.GetInt(CAGE_Skin_COUNTDOWN, cageGetSkinTimes);
        // A negative saved countdown is reset to the full cageGetSkinTimes.
        if (_skinCountdown < 0)
            _skinCountdown = cageGetSkinTimes;   //这个修复3.8.19的次数不对的状态
        _nextFreeTime = Convert.ToInt64(PlayerPrefs.GetString(LAST_FREE_CASE_TIME, "0"));
        // With nothing saved, the first free cage opens freeCaseTime minutes from now, 15 by
        // default; the property setter saves it.
        if (_nextFreeTime == 0)
        {
            nextFreeTime = DateTime.Now.AddMinutes(freeCaseTime).ToBinary();
        }

        operationMode = PlayerPrefs.GetInt(OPERATION_MODE) == 0 ? OperationMode.LEFT : OperationMode.RIGHT;
        _continuousSignCount = PlayerPrefs.GetInt(CONTINUOUS_SIGN_COUNT);

        LoadActivityData();
    }

    void ValidateConfig()
    {
        if (snakePrefab == null)
            Debug.LogError("Not assign a snake prefab");

        if (headPrefab == null)
            Debug.LogError("Not assign a head prefab");

        if (bodyPrefab == null)
            Debug.LogError("Not assign a body prefab");

        if (foodPrefab == null)
            Debug.LogError("Not assign a food prefab");

        if (skinConfigs.Length == 0)
            Debug.LogError("Not assign any skin config");

        if (skillConfigs.Length == 0)
            Debug.LogError("Not assign any skill config");

        if (foodColors.Length == 0)
            Debug.LogWarning("No food colors will tint all foods with white color");
    }

    public void OnToggleSound(bool on)
    {
        soundOn = on;
        audioSource.mute = !on;
    }

    public void PlaySound(int index, float volumeScale = 1.0f)
    {
        if (soundOn)
            audioSource.PlayOneShot(audioClips[index], volumeScale);
    }

    /// <summary>
    /// Only fills an empty name, as the localized "Guest" text plus a random number from 123456789
    /// up to, but not including, 987654321, and saves it.
    /// </summary>
    public void FixupPlayerName()
    {
        if (string.IsNullOrEmpty(playerName))
        {
            playerName = Localization.GetText("Guest") + UnityEngine.Random.Range(123456789, 987654321);
            UpdatePlayerName(playerName);
        }
    }

    public void UpdatePlayerName(string name)
    {
        playerName = name;

        PlayerPrefs.SetString(PLAYER_NAME, playerName);
    }

    public void UpdatePlayerCoins(int coins)
    {
        playerCoins = coins;

        PlayerPrefs.SetInt(PLAYER_COINS, playerCoins);
    }

    /// <summary>
    /// Adds without a cap and saves right away; the from label only tags the analytics event.
    /// </summary>
    public void GainCoins(int coins, string from = "")
    {
        playerCoins += coins;

        PlayerPrefs.SetInt(PLAYER_COINS, playerCoins);
        EzAnalytics.LogEvent("Coin", "Gain", from, coins);
    }

    /// <summary>
    /// Use coins if is able to afford
    /// </summary>
    /// <param name="coins"></param>
    /// <returns>The balance coins after used, if is unable to afford returns -1</returns>
    public int UseCoins(int coins)
    {
        // A balance equal to the cost is allowed and returns 0, so callers must test for >= 0, not
        // > 0, to see success.
        if (playerCoins < coins)
            return -1;

        playerCoins -= coins;

        PlayerPrefs.SetInt(PLAYER_COINS, playerCoins);

        return playerCoins;
    }

    public bool IsSkinSelected(string name)
    {
        return playerSkinName == name;
    }

    public void SelectSkin(string name)
    {
        playerSkinName = name;

        PlayerPrefs.SetString(PLAYER_SKIN, playerSkinName);
    }

    /// <summary>
    /// The skin's PlayerPrefs counter, keyed by its name, is the source of truth; unlockedSkins is
    /// only rebuilt from it at load.
    /// </summary>
    public bool IsSkinUnlocked(string name)
    {
        return PlayerPrefs.GetInt(name, 0) > 0;
    }

    /// <summary>
    /// Adds one to the counter and appends the name without checking whether it is already in the
    /// list.
    /// </summary>
    public void UnlockSkin(string name)
    {
        PlayerPrefs.SetInt(name, PlayerPrefs.GetInt(name, 0) + 1);
        unlockedSkins.Add(name);
    }

    /// <summary>
    /// Setting the counter to 0 relocks the skin for later loads; Remove takes out one entry of the
    /// name.
    /// </summary>
    public void RelockSkin(string name)
    {
        PlayerPrefs.SetInt(name, 0);
        unlockedSkins.Remove(name);
    }

    /// <summary>
    /// During the activity, puzzle skins (type 3) cost pieces instead of coins; every other
    /// purchase spends coins. On success the skin is both unlocked and selected.
    /// </summary>
    public bool BuySkin(string name)
    {
        var skin = skins[name];
        if (activityOpen && skin.type == 3)
        {
            // For example, 7 pieces against a price of 5 passes and leaves 2; 4 pieces returns
            // false and changes nothing.
            if (PuzzleCount(name) - skin.piece >= 0)
            {
                IncreasePuzzle(name, -skin.piece);
                EzAnalytics.LogEvent("Skin", "Exchange", name, 0);
                UnlockSkin(name);
                SelectSkin(name);
                return true;
            }
            else
            {
                return false;
            }

        }
        else
        {
            // UseCoins returns -1 and leaves the balance as it was when the player cannot pay.
            if (UseCoins(skin.cost) >= 0)
            {
                EzAnalytics.LogEvent("Coin", "Cost", "BuySkin", skin.cost);

                UnlockSkin(name);
                SelectSkin(name);

                return true;
            }
            else
            {
                return false;
            }
        }

    }

    /// <summary>
    /// Unlocks and selects with no cost check; the name must be a key in skins or the lookup
    /// throws.
    /// </summary>
    public void ExchangeSkin(string name)
    {
        var skin = skins[name];
        EzAnalytics.LogEvent("Activity", "ExchangeSkin", name, 0);
        UnlockSkin(name);
        SelectSkin(name);
    }
    /// <summary>
    /// 未拥有的时候计算能否购买的方法
    /// </summary>
    /// <returns></returns>
    public bool CanAffordToSkin()
    {
        // True as soon as one locked skin costs no more than the current balance.
        foreach (var skin in skinConfigs)
        {
            if (!IsSkinUnlocked(skin.name) && playerCoins >= skins[skin.name].cost)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsSkillSelected(int index)
    {
        return playerSkillId == index;
    }

    public void SelectSkill(int index)
    {
        playerSkillId = index;

        PlayerPrefs.SetInt(PLAYER_SKILL, playerSkillId);
    }

    /// <summary>
    /// Skills share the PlayerPrefs counter scheme of skins, keyed by the skill config's name.
    /// </summary>
    public bool IsSkillUnlocked(int index)
    {
        return PlayerPrefs.GetInt(skillConfigs[index].name, 0) > 0;
    }

    /// <summary>
    /// Unlocking also selects the skill, so buying a skill or receiving one from a purchase
    /// switches the player to it.
    /// </summary>
    public void UnlockSkill(int index)
    {
        var name = skillConfigs[index].name;

        PlayerPrefs.SetInt(name, PlayerPrefs.GetInt(name, 0) + 1);

        SelectSkill(index);
    }

    public void RelockSkill(int index)
    {
        PlayerPrefs.SetInt(skillConfigs[index].name, 0);
    }

    /// <summary>
    /// Same pattern as the coin branch of BuySkin: spend coins first, and unlock only if the spend
    /// succeeded.
    /// </summary>
    public bool BuySkill(int index)
    {
        SkillConfig skill = skillConfigs[index];
        if (UseCoins(skill.cost) >= 0)
        {
            EzAnalytics.LogEvent("Coin", "Cost", "BuySkill", skill.cost);

            UnlockSkill(index);

            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Looks for any locked skill whose cost fits the current balance.
    /// </summary>
    public bool CanAffordToSkill()
    {
        for (var i = 0; i < skillConfigs.Length; i++)
        {
            if (IsSkillUnlocked(i))
                continue;

            if (playerCoins >= skillConfigs[i].cost)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The mode is not stored separately: it is read back from baseCannonCount and from the sprite
    /// on the foodPrefab asset that the setters below change.
    /// </summary>
    public bool IsNormalMode()
    {
        return baseCannonCount == 0 &&
            foodPrefab.GetComponent<SpriteRenderer>().sprite == foodSprite;
    }

    /// <summary>
    /// Brave mode means every one of maxSnakes starts as a cannon snake.
    /// </summary>
    public bool IsBraveMode(int maxSnakes)
    {
        return baseCannonCount == maxSnakes;
    }

    public bool IsTreasureMode()
    {
        return foodPrefab.GetComponent<SpriteRenderer>().sprite == coinSprite;
    }

    /// <summary>
    /// Each setter changes both the cannon count and the food sprite, so the Is checks above match
    /// the last setter called.
    /// </summary>
    public void SetNormalMode()
    {
        baseCannonCount = 0;
        foodPrefab.GetComponent<SpriteRenderer>().sprite = foodSprite;
    }

    public void SetBraveMode(int maxSnakes)
    {
        baseCannonCount = maxSnakes;
        foodPrefab.GetComponent<SpriteRenderer>().sprite = foodSprite;
    }

    public void SetTreasureMode()
    {
        baseCannonCount = 0;
        foodPrefab.GetComponent<SpriteRenderer>().sprite = coinSprite;
    }

    /// <summary>
    /// Picks a point in a square, not a circle: with radius 16 and padding 1 each axis ranges from
    /// -15 to 15.
    /// </summary>
    public Vector2 RandomPosition()
    {
        float x = worldRadius - worldPadding;
        return new Vector2(UnityEngine.Random.Range(-x, x), UnityEngine.Random.Range(-x, x));
    }

    public float RandomFoodScale()
    {
        return UnityEngine.Random.Range(minFoodScale, maxFoodScale);
    }

    /// <summary>
    /// With no colors configured, every food is white, as ValidateConfig warns.
    /// </summary>
    public Color RandomFoodColor()
    {
        return foodColors.Length == 0 ? Color.white : foodColors[UnityEngine.Random.Range(0, foodColors.Length)];
    }

    /// <summary>
    /// Logs rank, score and kills, and saves and reports a value to the leaderboard only when it
    /// beats the stored best.
    /// </summary>
    public void UpdateScore(int rank, int score, int kills)
    {
        EzAnalytics.LogEvent("Rank", "GameOver", rank.ToString());
        EzAnalytics.LogEvent("Score", "GameOver", score.ToString());
        EzAnalytics.LogEvent("Kills", "GameOver", kills.ToString());

        if (bestScore < score)
        {
            bestScore = score;
            PlayerPrefs.SetInt(BEST_SCORE, bestScore);

            ReportScore(bestScore);
        }

        if (bestKills < kills)
        {
            bestKills = kills;
            PlayerPrefs.SetInt(BEST_KILL, bestKills);

            ReportKills(bestKills);
        }
    }

    public void OnRewardedFromTaoLu(int coins)
    {
        GainCoins(coins, "FromTask");
        PlaySound(1);
    }

    public void OnGainedFromTaoLu(int coins)
    {
        GainCoins(coins, "FromShare");
        PlaySound(1);
    }

    #region IAP

    /// <summary>
    /// The products array keeps catalog order, and that position is the index that PurchaseProduct,
    /// purchaseEvents and OnProductPurchased all share.
    /// </summary>
    void InitIAP()
    {
        catalog = ProductCatalog.LoadDefaultCatalog();

        products = new ProductCatalogItem[catalog.allProducts.Count];
        catalog.allProducts.CopyTo(products, 0);

        productIdToIndex = new Dictionary<string, int>();
        for (int i = 0; i < products.Length; i++)
        {
            productIdToIndex.Add(products[i].id, i);
        }

        purchaseEvents = new PurchaseEvent[products.Length];

        var module = StandardPurchasingModule.Instance();
        // In the editor's fake store, purchases show a standard confirm dialog.
        module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;
        var builder = ConfigurationBuilder.Instance(module);

        foreach (ProductCatalogItem iapProduct in catalog.allProducts)
        {
            // Products with store-specific ids are registered with each id and its store; others
            // are registered under the catalog id alone.
            if (iapProduct.allStoreIDs.Count > 0)
            {
                var ids = new IDs();
                foreach (var storeID in iapProduct.allStoreIDs)
                {
                    ids.Add(storeID.id, storeID.store);
                }
                builder.AddProduct(iapProduct.id, iapProduct.type, ids);
            }
            else
            {
                builder.AddProduct(iapProduct.id, iapProduct.type);
            }
        }

        // Setup runs asynchronously and ends in OnInitialized or OnInitializeFailed; until then
        // controller is null.
        UnityPurchasing.Initialize(this, builder);
    }

    public bool HasProductInCatalog(string productId)
    {
        foreach (var product in catalog.allProducts)
        {
            if (product.id == productId)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Does nothing before IAP is ready or for an out-of-range index. A new call for the same index
    /// replaces callbacks that are still pending.
    /// </summary>
    public void PurchaseProduct(int productIndex, Action<Product> onPurchaseCompleted = null, Action<Product, PurchaseFailureReason> onPurchaseFailed = null)
    {
        if (controller == null)
        {
            Debug.LogError("Purchase failed because Purchasing was not initialized correctly");
            return;
        }

        string productId = GetProductId(productIndex);
        if (string.IsNullOrEmpty(productId))
        {
            Debug.LogError("Product id is empty!");
            return;
        }

        purchaseEvents[productIndex] = new PurchaseEvent(onPurchaseCompleted, onPurchaseFailed);

        controller.InitiatePurchase(productId);
    }

    /// <summary>
    /// iOS Only.
    /// Call this method from UI e.g. a restore button to restore purchased products.
    /// </summary>
    public void RestorePurchasedProducts(Action onRestoreSucceeded = null, Action onRestoreFailed = null)
    {
        this.onRestoreSucceeded = onRestoreSucceeded;
        this.onRestoreFailed = onRestoreFailed;

        // Each platform branch restores through its own store extension, and each reports back
        // through OnTransactionsRestored.
        if (Application.platform == RuntimePlatform.WSAPlayerARM || Application.platform == RuntimePlatform.WSAPlayerX86 || Application.platform == RuntimePlatform.WSAPlayerX64)
        {
            extensions.GetExtension<IMicrosoftExtensions>().RestoreTransactions();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.tvOS)
        {
            extensions.GetExtension<IAppleExtensions>().RestoreTransactions((result) =>
            {
                OnTransactionsRestored(result);
            });
        }
        else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().androidStore == AndroidStore.SamsungApps)
        {
            extensions.GetExtension<ISamsungAppsExtensions>().RestoreTransactions((result) =>
            {
                OnTransactionsRestored(result);
            });
        }
        else if (Application.platform == RuntimePlatform.Android && StandardPurchasingModule.Instance().androidStore == AndroidStore.CloudMoolah)
        {
            extensions.GetExtension<IMoolahExtension>().RestoreTransactionID((state) =>
            {
                // This store reports a state, not a bool; anything other than RestoreFailed or
                // NotKnown counts as success.
                OnTransactionsRestored(state != RestoreTransactionIDState.RestoreFailed && state != RestoreTransactionIDState.NotKnown);
            });
        }
        else
        {
            // On this path the restore callbacks are stored but never called.
            Debug.LogWarning(Application.platform.ToString() + " is not a supported platform for the Codeless IAP restore button");
        }
    }

    /// <summary>
    /// An index outside the catalog gives an empty string, which PurchaseProduct treats as an
    /// error.
    /// </summary>
    public string GetProductId(int index)
    {
        if (index >= 0 && index < products.Length)
        {
            return products[index].id;
        }
        else
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Returns -1 for an unknown id and logs it.
    /// </summary>
    public int GetProductIndex(string productId)
    {
        if (productIdToIndex.ContainsKey(productId))
        {
            return productIdToIndex[productId];
        }
        else
        {
            Debug.Log("Invalid product id: " + productId);
            return -1;
        }
    }

    public Product GetProduct(string productId)
    {
        if (controller != null)
        {
            return controller.products.WithID(productId);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Called when Unity IAP is ready to make purchases.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("Purchasing initialized.");
        this.controller = controller;
        this.extensions = extensions;
    }

    /// <summary>
    /// Called when Unity IAP encounters an unrecoverable initialization error.
    ///
    /// Note that this will not be called if Internet is unavailable; Unity IAP
    /// will attempt initialization until it becomes available.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError(string.Format("Purchasing failed to initialize. Reason: {0}", error.ToString()));
    }

    /// <summary>
    /// Called when a purchase completes.
    ///
    /// May be called at any time after OnInitialized().
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        // Rewards are granted right away and Complete is returned, so Unity IAP does not keep the
        // transaction pending.
        OnPurchaseCompleted(e.purchasedProduct);

        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// Called when a purchase fails.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        string productId = product.definition.id;

        Debug.Log(string.Format("OnPurchaseFailed(Product {0}, PurchaseFailureReason {1})", productId, reason));

        EzAnalytics.LogEvent("Purchase", productId, reason.ToString());

        // The catalog index finds the pending callbacks stored by PurchaseProduct.
        int index = GetProductIndex(productId);

        //Call custom purchase failed callback if has
        if (purchaseEvents[index] != null && purchaseEvents[index].onPurchaseFailed != null)
        {
            purchaseEvents[index].onPurchaseFailed(product, reason);
            // Clearing the slot makes each callback pair fire at most once.
            purchaseEvents[index] = null;
        }
    }

    public void OnPurchaseCompleted(Product product)
    {
        string productId = product.definition.id;

        Debug.Log(string.Format("OnPurchaseCompleted(Product {0})", productId));

        EzAnalytics.LogEvent("Purchase", productId, "Succeeded");

        int index = GetProductIndex(productId);

        // The reward is granted before the caller's callback runs, so the callback already sees
        // the new state, such as noAds set.
        OnProductPurchased(index);

        //Call custom purchase completed callback if has
        if (purchaseEvents[index] != null && purchaseEvents[index].onPurchaseCompleted != null)
        {
            purchaseEvents[index].onPurchaseCompleted(product);
            purchaseEvents[index] = null;
        }
    }

    void OnTransactionsRestored(bool success)
    {
        EzAnalytics.LogEvent("Purchase", "Restore", success ? "Succeeded" : "Failed");

        Debug.Log("Transactions restored: " + success);

        if (success)
        {
            if (onRestoreSucceeded != null)
            {
                onRestoreSucceeded();
                onRestoreSucceeded = null;
            }
        }
        else
        {
            if (onRestoreFailed != null)
            {
                onRestoreFailed();
                onRestoreFailed = null;
            }
        }
    }

    /// <summary>
    /// Catalog position decides the reward: index 0 removes ads and index 1 unlocks skill 2; any
    /// other index grants nothing here.
    /// </summary>
    void OnProductPurchased(int index)
    {
        switch (index)
        {
            case 0:
                noAds = true;
                break;
            case 1:
                UnlockSkill(2);
                break;
        }
    }

    #endregion

    #region Social

    /// <summary>
    /// Opens the leaderboard UI of the active social platform, set up in InitGooglePlayGameService.
    /// </summary>
    public static void ShowLeaderboards()
    {
        EzAnalytics.LogEvent("Leaderboards", "Open", string.Empty);
        Social.ShowLeaderboardUI();
    }

    public static void ReportScore(int score)
    {
        // The score goes to the leaderboard whose id is held in leaderboard_score; the result is
        // only logged.
        Social.ReportScore(score, leaderboard_score, (bool success) => { Debug.Log("Report score " + (success ? "succeeded" : "failed")); });
    }

    public static void ReportKills(int kills)
    {
        Social.ReportScore(kills, leaderboard_kills, (bool success) => { Debug.Log("Report kills " + (success ? "succeeded" : "failed")); });
    }

    #endregion

    #region Loading

    public string currentScene
    {
        get
        {
            return SceneManager.GetActiveScene().name;
        }
    }

    public void LoadTargetScene()
    {
        LoadScene(targetScene);
    }

    public void SwitchScene(string name)
    {
        if (currentScene != name)
            LoadScene(name);
    }

    /// <summary>
    /// While a load is running, further requests are dropped, so only the first of two quick calls
    /// takes effect.
    /// </summary>
    public void LoadScene(string name)
    {
        if (!loadingScene)
            StartCoroutine(LoadSceneAsync(name));
    }

    /// <summary>
    /// After the async load completes, it logs the screen, runs the scene's registered action, and
    /// only then clears the guard.
    /// </summary>
    IEnumerator LoadSceneAsync(string name)
    {
        loadingScene = true;

        yield return SceneManager.LoadSceneAsync(name);

        EzAnalytics.LogScreen(name);

        OnLoadScene(name);

        loadingScene = false;
    }

    private Dictionary<string, Action> sceneActions = new Dictionary<string, Action>();

    /// <summary>
    /// The first action for a scene name wins; later registrations under the same name are ignored.
    /// </summary>
    public void AddSceneAction(string name, Action action)
    {
        if (!sceneActions.ContainsKey(name))
        {
            sceneActions.Add(name, action);
        }
    }

    void OnLoadScene(string name)
    {
        if (sceneActions.ContainsKey(name))
        {
            sceneActions[name]();
        }
    }

    /// <summary>
    /// Only when online, and on every promoInterval-th return Home: the counter is read before it
    /// is increased, so with an interval of 3 the 1st, 4th and 7th returns qualify.
    /// </summary>
    public void OnBackHome()
    {
        if (EzRemoteConfig.online)
        {
            if (backHomeTimes++ % EzRemoteConfig.promoInterval == 0)
            {
                // Starts from the current promoIndex, skips the app's own bundle, and opens the
                // first promo still under its show cap. The loop never moves promoIndex back, so
                // once it passes the last entry no more promos open.
                for (; promoIndex < promoCounts.Length; promoIndex++)
                {
                    if (promoId == EzIds.bundleID)
                        continue;

                    if (promoCount < EzRemoteConfig.promoMaxCount)
                    {
                        promoCount++;
                        OpenPromo();
                        break;
                    }
                }
            }
        }
    }

    #endregion

    #region Panel

    /// <summary>
    /// Reviving with coins costs the same amount that a rewarded ad grants in the remote config.
    /// </summary>
    public int coinReviveCost
    {
        get
        {
            return EzRemoteConfig.adRewardAmount;
        }
    }

    public void OnGameStart()
    {
        EzAnalytics.LogEvent("Game", "Start", playerName);


        gameStartTime = Time.realtimeSinceStartup;
    }

    public void ResetReviveCount()
    {
        reviveCount = 0;
    }

    /// <summary>
    /// Starts the chain: revive, then rate, then ads. Each later step runs only when the step
    /// before it opened nothing.
    /// </summary>
    public void OnGameOver()
    {
        gameOverTimes++;
        DoCheckRevive();
    }

    public void DoCheckRevive()
    {
        if (!CheckRevive())
        {
            DoCheckRate();
        }
    }

    public void DoCheckRate()
    {
        if (!CheckRate())
        {
            DoCheckAds();
        }
    }

    /// <summary>
    /// Tries an interstitial, then always hands the game over to the NM controller, whether or not
    /// an ad showed.
    /// </summary>
    public void DoCheckAds()
    {
        CheckAds();
        NMBaseController.GetInstance().GameOver();
    }

    public bool CheckRevive()
    {
        // A revive needs canRevive and a run longer than the remote minimum time since the game
        // started or since the last ad attempt.
        if (canRevive && Time.realtimeSinceStartup - gameStartTime > EzRemoteConfig.reviveMinTime)
        {
            // A maximum of 0 means unlimited, and then the counter is not touched. Otherwise the
            // counter rises on every check, so with a maximum of 2 the first two checks pass and
            // the third fails.
            if (EzRemoteConfig.reviveMaxCount == 0 || reviveCount++ < EzRemoteConfig.reviveMaxCount)
            {
                // Offers a revive only if a rewarded video is ready or the player can pay the coin
                // cost.
                if (EzAds.IsRewardedVideoReady() || playerCoins >= coinReviveCost)
                {
                    OpenRevive();
                    return true;
                }
            }
        }

        return false;
    }

    public void OpenRevive()
    {
        Panel.Open("RevivePanel");
    }

    public bool CheckAds()
    {
        if (!noAds && !EzRemoteConfig.noAds)
        {
            // An ad is due if enough time has passed, or on the game-over schedule. With
            // adShowFirst 2 and adShowInterval 3, game overs 2, 5 and 8 qualify.
            if (Time.realtimeSinceStartup - gameStartTime > EzRemoteConfig.adShowTimeInterval
                || (gameOverTimes >= EzRemoteConfig.adShowFirst && (gameOverTimes - EzRemoteConfig.adShowFirst) % EzRemoteConfig.adShowInterval == 0))
            {
                // The timer restarts before the attempt, even when ShowInterstitial then returns
                // false.
                gameStartTime = Time.realtimeSinceStartup;
                return EzAds.ShowInterstitial();
            }
        }

        return false;
    }

    /// <summary>
    /// On iPhone the rated flag is keyed by app version, so each new version can ask again;
    /// elsewhere it is keyed once per bundle id.
    /// </summary>
    string rateKey
    {
        get
        {
            return Application.platform == RuntimePlatform.IPhonePlayer ? Application.version : EzIds.bundleID;
        }
    }

    public bool rated
    {
        get
        {
            return EzPrefs.GetBool(rateKey);
        }
        set
        {
            EzPrefs.SetBool(rateKey, value);
        }
    }

    public bool CheckRate()
    {
        // Uses the same schedule shape as ads with rateFirst and rateInterval, and is also capped
        // by the session's rateCount and skipped once the player has rated.
        if (!rated
            && EzRemoteConfig.online
            && rateCount < EzRemoteConfig.rateMaxCount
            && gameOverTimes >= EzRemoteConfig.rateFirst
            && (gameOverTimes - EzRemoteConfig.rateFirst) % EzRemoteConfig.rateInterval == 0)
        {
            rateCount++;
            OpenRate();
            return true;
        }

        return false;
    }

    public void OpenRate()
    {
        // With no rate URL there is nothing to open, so the chain goes straight on to the ad step.
        if (string.IsNullOrEmpty(EzRemoteConfig.rateUrl))
        {
            DoCheckAds();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            Panel.Open("RatePanel");
        }
        else
        {
            Panel.Open("RateForRewardPanel");
        }
    }

    /// <summary>
    /// Stores the callbacks, marks the jump as Jumping, then opens the store page; the result
    /// arrives later through UpdateRateStatus.
    /// </summary>
    public void GotoRate(Action onRateSucceeded = null, Action onRateFailed = null)
    {
        if (string.IsNullOrEmpty(EzRemoteConfig.rateUrl))
            return;

        this.onRateSucceeded = onRateSucceeded;
        this.onRateFailed = onRateFailed;
        rateStatus = JumpStatus.Jumping;

        EzAnalytics.LogEvent("Rate", "Goto", string.Empty);
        Application.OpenURL(EzRemoteConfig.rateUrl);
    }

    /// <summary>
    /// Called on both pause and resume. The first pause after a jump starts timing, and the next
    /// resume decides the result from how long the player was away.
    /// </summary>
    void UpdateRateStatus()
    {
        if (paused && rateStatus == JumpStatus.Jumping)
        {
            Debug.Log("Application paused for rating");

            rateStatus = JumpStatus.Paused;
            rateTime = Time.realtimeSinceStartup;
        }
        else if (!paused && rateStatus == JumpStatus.Paused)
        {
            rateStatus = JumpStatus.Resumed;
            // rateTime held the pause moment; it now holds the time away, for example 12.5 - 4.0 =
            // 8.5 seconds.
            rateTime = Time.realtimeSinceStartup - rateTime;

            Debug.Log("Application resumed from rating, use time: " + rateTime);

            // A stay shorter than rateMinTime counts as a failed rate: with a 5 second minimum, 3
            // seconds away fails and 8.5 seconds succeeds.
            if (rateTime < EzRemoteConfig.rateMinTime)
                OnRateFailed();
            else
                OnRateSucceeded();
        }
    }

    void OnRateSucceeded()
    {
        rated = true;

        EzAnalytics.LogEvent("Rate", "Succeeded", string.Empty);

        if (onRateSucceeded != null)
            onRateSucceeded();
    }

    void OnRateFailed()
    {
        EzAnalytics.LogEvent("Rate", "Failed", string.Empty);

        ShowToast(Localization.GetText("RateFailed"));

        if (onRateFailed != null)
            onRateFailed();
    }

    /// <summary>
    /// These promo properties all read the remote arrays at promoIndex, which OnBackHome moves
    /// forward.
    /// </summary>
    public string promoId
    {
        get
        {
            return EzRemoteConfig.promoIds[promoIndex];
        }
    }

    public string promoUrl
    {
        get
        {
            return EzRemoteConfig.promoUrls[promoIndex];
        }
    }

    public string promoImage
    {
        get
        {
            return EzRemoteConfig.promoImages[promoIndex];
        }
    }

    /// <summary>
    /// The count belongs to the promo at the current promoIndex and lives only in promoCounts, so
    /// it resets each session.
    /// </summary>
    public int promoCount
    {
        get
        {
            return promoCounts[promoIndex];
        }
        set
        {
            promoCounts[promoIndex] = value;
        }
    }

    public string promoRewardUrl
    {
        get
        {
            return promoApiUrl + uidParams;
        }
    }

    /// <summary>
    /// The same endpoint plus a type parameter; Awake posts it once per launch.
    /// </summary>
    public string promoRewardMarkUrl
    {
        get
        {
            return promoApiUrl + uidParams + "&type=setComplete";
        }
    }

    public void OpenPromo()
    {
        if (string.IsNullOrEmpty(promoUrl))
            return;

        Panel.Open("PromoPanel");
    }

    /// <summary>
    /// Asks the server about each promo that has not been rewarded yet. Promos with an empty id are
    /// skipped, and the package is sent as an MD5 hash of the target id.
    /// </summary>
    public void CheckPromoReward()
    {
        for (var index = 0; index < EzRemoteConfig.promoIds.Length; index++)
        {
            var targetId = EzRemoteConfig.promoIds[index];

            if (string.IsNullOrEmpty(targetId))
                continue;

            // An id already marked true in EzPrefs was confirmed before, so it is not asked again.
            if (EzPrefs.GetBool(targetId))
                continue;

            // The reply records success or logs failure; no coins are granted here.
            StartCoroutine(EzRestApi.Get(promoRewardUrl + "&topackage=" + EzCrypto.MD5(targetId), delegate (string json)
            {
                var container = JsonUtility.FromJson<PromoRewardData>(json);
                if (container.code == 0 && container.res.complete)
                {
                    OnPromoRewardSucceeded(targetId);
                }
                else
                {
                    OnPromoRewardFailed(targetId);
                }
            }));
        }
    }

    void OnPromoRewardSucceeded(string targetId)
    {
        EzPrefs.SetBool(targetId, true);
        EzAnalytics.LogEvent("PromoReward", targetId, "Succeeded");
    }

    void OnPromoRewardFailed(string targetId)
    {
        EzAnalytics.LogEvent("PromoReward", targetId, "Failed");
    }

    public void GotoPromo()
    {
        if (string.IsNullOrEmpty(promoUrl))
            return;

        EzAnalytics.LogEvent("Promo", "Goto", promoId);
        Application.OpenURL(promoUrl);
    }

    /// <summary>
    /// The index is checked only against the upper bound. If the server says the promo is already
    /// complete it is marked; otherwise the promo's store URL opens.
    /// </summary>
    public void GotoPromoReward(int index)
    {
        if (index >= EzRemoteConfig.promoIds.Length)
        {
            Debug.LogWarning("Invalid promo index: " + index);
            return;
        }

        string targetId = EzRemoteConfig.promoIds[index];
        string targetUrl = EzRemoteConfig.promoUrls[index];

        if (string.IsNullOrEmpty(targetId) || string.IsNullOrEmpty(targetUrl))
            return;

        StartCoroutine(EzRestApi.Post(promoRewardUrl + "&topackage=" + EzCrypto.MD5(targetId), delegate (string json)
        {
            var container = JsonUtility.FromJson<PromoRewardData>(json);
            if (container.code == 0 && container.res.complete)
            {
                OnPromoRewardSucceeded(targetId);
            }
            else
            {
                EzAnalytics.LogEvent("PromoReward", targetId, "Goto");
                Application.OpenURL(targetUrl);
            }
        }));
    }

    public void OpenUpgrade()
    {
        if (string.IsNullOrEmpty(EzRemoteConfig.upgradeUrl))
            return;

        Panel.Open("UpgradePanel");
    }

    public void GotoUpgrade()
    {
        if (string.IsNullOrEmpty(EzRemoteConfig.upgradeUrl))
            return;

        EzAnalytics.LogEvent("Upgrade", "Goto", string.Empty);
        Application.OpenURL(EzRemoteConfig.upgradeUrl);
    }

    /// <summary>
    /// Share URLs are the remote base URL with the device id query; the check and reset endpoints
    /// insert a path before the query.
    /// </summary>
    public string shareRewardUrl { get { return EzRemoteConfig.shareRewardUrl + idParams; } }
    public string shareRewardCheckUrl { get { return EzRemoteConfig.shareRewardUrl + "/check" + idParams; } }

    public string shareVirusUrl { get { return EzRemoteConfig.shareVirusUrl + idParams; } }
    public string shareVirusCheckUrl { get { return EzRemoteConfig.shareVirusUrl + "/check" + idParams; } }
    public string shareVirusResetUrl { get { return EzRemoteConfig.shareVirusUrl + "/reset" + idParams; } }

    public void ShareApp()
    {
        EzAnalytics.LogEvent("ShareApp", "Goto", string.Empty);

        string file = EzImageLoader.GetCachedFile(EzRemoteConfig.shareAppImage);

        // An image share is used only for the CN language once the share image has been cached;
        // otherwise the text and URL are shared.
        if (Localization.GetLanguage() == "CN" && !string.IsNullOrEmpty(file))
            EzShareNative.ShareImage(file, EzRemoteConfig.shareAppText + EzRemoteConfig.shareAppUrl, Application.installerName, string.Empty);
        else
            EzShareNative.ShareText(EzRemoteConfig.shareAppText, EzRemoteConfig.shareAppUrl, Application.installerName, string.Empty);

    }

    public void OpenShareReward()
    {
        if (string.IsNullOrEmpty(EzRemoteConfig.shareRewardUrl))
            return;

        Panel.Open("ShareRewardPanel");
    }

    public void ShareReward()
    {
        EzAnalytics.LogEvent("ShareReward", "Goto", string.Empty);
        EzShareNative.ShareText(EzRemoteConfig.shareRewardText, shareRewardUrl, Application.installerName, string.Empty);
    }

    public void OpenShareVirus()
    {
        if (string.IsNullOrEmpty(EzRemoteConfig.shareVirusUrl))
            return;

        Panel.Open("ShareVirusPanel");
    }

    public void ShareVirus()
    {
        EzAnalytics.LogEvent("ShareVirus", "Goto", string.Empty);
        EzShareNative.ShareText(EzRemoteConfig.shareVirusText, shareVirusUrl, Application.installerName, string.Empty);
    }

    /// <summary>
    /// Polls both share endpoints when configured; parse errors in either reply are caught and
    /// logged so one bad reply does not stop the other.
    /// </summary>
    public void CheckShareResult()
    {
        if (!string.IsNullOrEmpty(EzRemoteConfig.shareRewardUrl))
        {
            StartCoroutine(EzRestApi.Get(shareRewardCheckUrl, delegate (string json)
            {
                try
                {
                    var container = JsonUtility.FromJson<ShareRewardData>(json);
                    if (container.code == 0)
                    {
                        OnShareRewardSucceeded();
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Check share reward error: " + e.Message);
                }
            }));
        }

        if (!string.IsNullOrEmpty(EzRemoteConfig.shareVirusUrl))
        {
            StartCoroutine(EzRestApi.Get(shareVirusCheckUrl, delegate (string json)
            {
                try
                {
                    var container = JsonUtility.FromJson<ShareVirusData>(json);
                    if (container.code == 0)
                    {
                        shareVirusResult = container.res;
                        // The virus result is stored first, the server count is reset, and the
                        // coins are granted only after the reset request answers.
                        StartCoroutine(EzRestApi.Post(shareVirusResetUrl, delegate (string result)
                        {
                            OnShareVirusSucceeded();
                        }));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogWarning("Check share virus error: " + e.Message);
                }
            }));
        }
    }

    void OnShareRewardSucceeded()
    {
        Debug.Log("gain skin from reward share");
    }

    /// <summary>
    /// Grants the gains from the stored result, which CheckShareResult filled before the reset.
    /// </summary>
    void OnShareVirusSucceeded()
    {
        Debug.Log("gain coins from virus share: " + shareVirusResult.gains);
        GainCoins(shareVirusResult.gains, "ShareVirus");
    }

    public void OpenNotEnoughCoin()
    {
        Panel.Open("NotEnoughCoin");
    }

    public void ShowToast(string message)
    {
        // Needs an active GameObject named "Canvas"; false keeps the toast's local layout relative
        // to that parent.
        var toastObj = Instantiate(instance.toastPrefab);
        var toast = toastObj.GetComponent<Toast>();

        toast.transform.SetParent(GameObject.Find("Canvas").transform, false);

        toast.Show(message);
    }

    #endregion

    #region Decision

    public bool CheckFreeTrial()
    {
        // Offers a free trial of skill 2 at most once per session, only while it is locked, and
        // only on launches 1, 4, 7 and so on, counted by playTimes.
        if (!freeTrialOpened && !IsSkillUnlocked(2)
            && (playTimes % 3 == 1))
        {
            // Opens on exactly the third game over, or once the current level has run for more
            // than 60 seconds.
            if (gameOverTimes == 3 || Time.timeSinceLevelLoad > 60)
            {
                OpenFreeTrial();
                return true;
            }
        }

        return false;
    }

    public void OpenFreeTrial()
    {
        freeTrialOpened = true;

        Panel.Open("FreeTrialPanel");
    }

    public int openCageCount
    {
        get { return _openCageCount; }
        set
        {
            _openCageCount = value;
            PlayerPrefs.SetInt(OPEN_CAGE_COUNT, _openCageCount);
        }
    }

    public int skinCountdown
    {
        get { return _skinCountdown; }
        set
        {
            _skinCountdown = value;
            PlayerPrefs.SetInt(CAGE_Skin_COUNTDOWN, _skinCountdown);
        }
    }

    /// <summary>
    /// Each setter here saves right away, so cage progress survives restarts.
    /// </summary>
    public long nextFreeTime
    {
        get { return _nextFreeTime; }
        set
        {
            _nextFreeTime = value;
            PlayerPrefs.SetString(LAST_FREE_CASE_TIME, _nextFreeTime.ToString());
        }
    }

    /// <summary>
    /// Needs at least one puzzle skin, since index 0 of an empty list throws.
    /// </summary>
    public Skin RandomPuzzleSkin()
    {
        return puzzleSkins[UnityEngine.Random.Range(0, puzzleSkins.Count)];
    }

    public void SwitchOperation()
    {
        // Flips the mode and saves 0 for LEFT or 1 for RIGHT, the encoding LoadPlayerData reads.
        operationMode = operationMode == OperationMode.LEFT ? OperationMode.RIGHT : OperationMode.LEFT;
        PlayerPrefs.SetInt(OPERATION_MODE, operationMode == OperationMode.LEFT ? 0 : 1);
    }

    public bool IsLeftOperation()
    {
        return operationMode == OperationMode.LEFT;
    }


    public int continuousSignCount
    {
        get
        {
            return _continuousSignCount;
        }
        set
        {
            _continuousSignCount = value;
            PlayerPrefs.SetInt(CONTINUOUS_SIGN_COUNT, _continuousSignCount);
        }
    }
    /// <summary>
    /// 今日是否签到
    /// </summary>
    /// <returns></returns>
    public bool IsSignedToday()
    {
        // With nothing saved, "0" gives the earliest DateTime, which is neither today nor
        // yesterday, so the streak resets on a first launch.
        DateTime lastTime = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString(LAST_SIGN_TIME, "0")));
        lastTime = new DateTime(lastTime.Year, lastTime.Month, lastTime.Day);

        DateTime currentTime = DateTime.Now;
        currentTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day);

        DateTime lastDay = currentTime.AddDays(-1);
        lastDay = new DateTime(lastDay.Year, lastDay.Month, lastDay.Day);

        var result = lastTime == currentTime;

        // A read with a side effect: if the last sign-in was neither today nor yesterday, the
        // streak resets to 0. Signing in yesterday leaves it as it is.
        if (!result && lastDay != lastTime)
        {
            continuousSignCount = 0;
        }

        return result;
    }
    /// <summary>
    /// 签到
    /// </summary>
    public void SignToday()
    {
        DateTime currentTime = DateTime.Now;
        currentTime = new DateTime(currentTime.Year, currentTime.Month, currentTime.Day);
        // Saves today's date at midnight, so IsSignedToday compares whole days only.
        PlayerPrefs.SetString(LAST_SIGN_TIME, currentTime.ToBinary().ToString());

        continuousSignCount++;
    }

    /// <summary>
    /// A radius of 0 and a padding of -1 act as "use the NM defaults", so those exact values cannot
    /// be asked for.
    /// </summary>
    public Vector2 NMRandomPosition(float radius = 0, float padding = -1, float offsetX = 0, float offsetY = 0)
    {
        if (radius == 0)
            radius = NM_worldRadius;

        if (padding == -1)
            padding = NM_worldPadding;

        var distance = radius - padding;
        var pointX = UnityEngine.Random.Range(-distance, distance);

        // X is uniform across the diameter and Y stays within the circle at that X. With distance
        // 24 and x 12, |y| is at most sqrt(432), about 20.8, so points stay inside a disc around
        // the offset.
        return new Vector2(offsetX, offsetY) + new Vector2(pointX, (UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1) * UnityEngine.Random.Range(0, Mathf.Sqrt(distance * distance - pointX * pointX)));
    }

    public int lastRank
    {
        get { return PlayerPrefs.GetInt(LAST_RANK, 0); }
        set { PlayerPrefs.SetInt(LAST_RANK, value); }
    }

    public int allLength
    {
        get { return PlayerPrefs.GetInt(ALL_LENGTH, 0); }
        set { PlayerPrefs.SetInt(ALL_LENGTH, value); }
    }

    public void LoadActivityData()
    {
        // Only puzzle skins get an entry, read from name plus "_piece"; other names throw in
        // IncreasePuzzle and PuzzleCount.
        puzzleCountDir = new Dictionary<string, int>();
        foreach (var item in puzzleSkins)
        {
            puzzleCountDir.Add(item.name, PlayerPrefs.GetInt(item.name + "_piece", 0));
        }
    }

    public void IncreasePuzzle(string name, int count = 1)
    {
        // A negative count spends pieces, as BuySkin does; the result is saved at once.
        puzzleCountDir[name] += count;
        PlayerPrefs.SetInt(name + "_piece", puzzleCountDir[name]);
    }

    public int PuzzleCount(string name)
    {
        return puzzleCountDir[name];
    }

    /// <summary>
    /// True if any locked puzzle skin has at least as many pieces as it needs.
    /// </summary>
    public bool CanExchange()
    {
        foreach (var name in puzzleCountDir.Keys)
        {
            if (!IsSkinUnlocked(name) && puzzleCountDir[name] >= skins[name].piece)
                return true;
        }

        return false;
    }

    public void OpenExchangePanel()
    {
        Panel.Open("SkinExchangePanel");
    }

    public void OpenRank()
    {
        Panel.Open("ActivityRankPanel");
    }

    public string sharePieceUrl { get { return "http://share.game.example/snake_christmas/games" + idParams; } }

    public void SharePiece()
    {
        EzAnalytics.LogEvent("SharePieceVirus", "Goto", string.Empty);
        EzShareNative.ShareText(Localization.GetText("ShareToGetMorePiece") + " ", sharePieceUrl, Application.installerName, string.Empty);
    }

    public string checkActivityUrl { get { return "http://snake.game.example/v1/christmas/home" + idParams; } }

    public const string IS_ACTIVITY_END = "is_activity_end";
    public bool isActivityEnd
    {
        get { return PlayerPrefs.GetInt(IS_ACTIVITY_END, 0) == 1; }
        set { PlayerPrefs.SetInt(IS_ACTIVITY_END, value ? 1 : 0); }
    }

    public void StartCheckActivity()
    {
        // A saved end flag skips the server check entirely, so an ended activity stays closed on
        // later launches.
        activityOpen = !isActivityEnd;

        if (!isActivityEnd)
        {
            CheckActivity();
        }
    }

    public void CheckActivity()
    {
        StartCoroutine(EzRestApi.Get(checkActivityUrl, delegate (string json)
        {
            var container = JsonUtility.FromJson<CheckActivityData>(json);
            // Replies with a nonzero code are ignored, leaving activityOpen as StartCheckActivity
            // set it.
            if (container.code == 0)
            {
                activityOpen = !container.res.isend;
                if (container.res.isend)
                {
                    isActivityEnd = true;

                    // The end flag is saved before coins are granted, so later launches skip this
                    // request and the reward is not paid again.
                    if (container.res.gold > 0)
                    {
                        var panel = Panel.Open("ActivityRewardPanel") as ActivityRewardPanel;
                        panel.rank = container.res.rank;
                        panel.reward = container.res.gold;

                        GainCoins(container.res.gold, "activity");
                    }
                }
                else
                {
                    // While the activity runs, a title is shown as a hint only when the Home scene
                    // is active.
                    if (!string.IsNullOrEmpty(container.res.title) && currentScene == "Home")
                        HomeController.GetInstance().ShowActivityHint(container.res.title);


                }
            }
        }));
    }

    public string postRankUrl { get { return "http://snake.game.example/v1/christmas/send"; } }

    public void PostActivityRank(int length, Action<float, int> onSuccess = null)
    {
        var param = new Dictionary<string, string>();
        param.Add("id", EzIds.deviceID);
        // Sent as form fields; the length is turned into a string by concatenation.
        param.Add("length", length + string.Empty);
        param.Add("nick", playerName);

        StartCoroutine(EzRestApi.Post(postRankUrl, param, delegate (string json)
        {
            var container = JsonUtility.FromJson<PostRankData>(json);
            if (onSuccess != null)
                onSuccess(container.res.zoom, container.res.rank);
            // Saves the server's total length after the optional callback gets zoom and rank.
            allLength = container.res.all_length;
        }));
    }

    public string getRankUrl { get { return "http://snake.game.example/v1/christmas/rank" + idParams; } }

    public void GetActivityRank(Action<int, List<RankInfo>> onSuccess, Action onError)
    {
        StartCoroutine(EzRestApi.Get(getRankUrl, delegate (string json)
        {
            var container = JsonUtility.FromJson<GetRankData>(json);
            // onSuccess must be non-null; the error delegate calls onError for a failed request.
            onSuccess(container.res.rank, container.res.rank_list);
        }, delegate (string error)
        {
            onError();
        }));
    }

    public string checkPieceUrl { get { return "http://share.game.example/snake_christmas/check" + idParams; } }

    public List<CheckPieceResult> pieceMessage;

    public void CheckPiece()
    {
        StartCoroutine(EzRestApi.Get(checkPieceUrl, delegate (string json)
        {
            var container = JsonUtility.FromJson<CheckPieceData>(json);
            // Stores the pending piece messages only when the server returns at least one, and
            // tells the Home controller if it exists.
            if (container.res != null && container.res.Count > 0)
            {
                if (HomeController.GetInstance() != null)
                    HomeController.GetInstance().ShowMessage();
                pieceMessage = container.res;
            }
        }));
    }


    public string clearPieceUrl { get { return "http://share.game.example/snake_christmas/reset"; } }

    public void ClearPiece()
    {
        var param = new Dictionary<string, string>();
        param.Add("id", EzIds.deviceID);
        param.Add("package", EzIds.appID);

        // Posts the device id and package with no callbacks, so the reply is not read.
        StartCoroutine(EzRestApi.Post(clearPieceUrl, param, null, null));
    }

    #endregion

    #endregion

    /// <summary>
    /// States of a rate jump; Resumed is also the starting value.
    /// </summary>
    private enum JumpStatus
    {
        Resumed,
        Jumping,
        Paused
    }

    /// <summary>
    /// Holds one pending purchase's optional callbacks in the purchaseEvents slot for its product.
    /// </summary>
    private class PurchaseEvent
    {
        public Action<Product> onPurchaseCompleted;
        public Action<Product, PurchaseFailureReason> onPurchaseFailed;

        public PurchaseEvent(Action<Product> onPurchaseCompleted, Action<Product, PurchaseFailureReason> onPurchaseFailed)
        {
            this.onPurchaseCompleted = onPurchaseCompleted;
            this.onPurchaseFailed = onPurchaseFailed;
        }
    }

    /// <summary>
    /// Skill entry set in the inspector; its name doubles as the PlayerPrefs unlock key, and its
    /// cost is in coins.
    /// </summary>
    [Serializable]
    public class SkillConfig
    {
        public string name;
        public int cost;
        public Sprite icon;
    }
    [Serializable]
    public class SkinConfig
    {
        /// <summary>
        /// Type 3 marks a puzzle skin priced in pieces; cost is in coins and level groups skins in
        /// levelSkins.
        /// </summary>
        public string name = RANDOM_SKIN;
        public int type;
        public int cost;
        public int piece;
        public int bodySpriteCount = 1;
        public int bodySpriteType;
        public string bulletName = string.Empty;
        public string effect = string.Empty;
        public bool bulletRotate;
        public int skillType = 4369;
        public int level;
    }

    /// <summary>
    /// Wrapper so JsonUtility can read and write the config array as one object.
    /// </summary>
    public class SkinConfigs
    {
        public SkinConfig[] skinConfigs;
    }
    /// <summary>
    /// Saved as 0 for LEFT and 1 for RIGHT under OPERATION_MODE.
    /// </summary>
    public enum OperationMode
    {
        LEFT,
        RIGHT
    }

    #region PromoResult

    /// <summary>
    /// The reply is used only when code is 0 and complete is true.
    /// </summary>
    [Serializable]
    public class PromoRewardResult
    {
        public bool complete;
    }

    [Serializable]
    public class PromoRewardData
    {
        public int code;
        public string msg;
        public PromoRewardResult res;
    }

    #endregion

    #region ShareResult

    [Serializable]
    public class ShareRewardData
    {
        public int code;
        public string msg;
    }

    [Serializable]
    public class ShareVirusData
    {
        public int code;
        public string msg;
        public ShareVirusResult res;
    }

    /// <summary>
    /// Only gains is turned into coins; the whole object is kept in shareVirusResult.
    /// </summary>
    [Serializable]
    public class ShareVirusResult
    {
        public int total;
        public int today;
        public int gains;
    }

    #endregion

    #region ActivityResult

    // 检查接口
    [Serializable]
    public class CheckActivityData
    {
        public int code;
        public string msg;
        public CheckActivityResult res;
    }

    [Serializable]
    public class CheckActivityResult
    {
        /// <summary>
        /// Gold above zero is paid once when the activity has ended, and rank is shown with it in
        /// the reward panel.
        /// </summary>
        public int gold;
        public bool isend;
        public string title;
        public int rank;
    }

    // 提交排行接口
    [Serializable]
    public class PostRankData
    {
        public int code;
        public string msg;
        public PostRankResult res;
    }

    [Serializable]
    public class PostRankResult
    {
        public int length;
        /// <summary>
        /// Passed to the PostActivityRank caller with rank, while all_length is saved under
        /// ALL_LENGTH.
        /// </summary>
        public float zoom;
        public int all_length;
        public int rank;
    }

    // 获取排行统计
    [Serializable]
    public class GetRankData
    {
        public int code;
        public string msg;
        public GetRankResult res;
    }

    [Serializable]
    public class GetRankResult
    {
        public int rank;
        /// <summary>
        /// Handed unchanged to the GetActivityRank callback with the player's own rank.
        /// </summary>
        public List<RankInfo> rank_list;
    }

    [Serializable]
    public class RankInfo
    {
        public string nick;
        public int length;
    }

    // 检查分享情况
    [Serializable]
    public class CheckPieceData
    {
        public int code;
        public string msg;
        public List<CheckPieceResult> res;
    }

    [Serializable]
    public class CheckPieceResult
    {
        /// <summary>
        /// Kept in pieceMessage as the server returned it.
        /// </summary>
        public string name;
        public int num;
    }
    #endregion
}
