/*
 * Runs a round-based arena session. It restores saved preferences and the chosen skin, fills the
 * map with AI pudges and pickups through PoolManager and AIManager, and then moves the player
 * between the entry, tutorial, game, dead, screenshot and rate screens. Each frame, Update ranks
 * every pudge by score for the on-screen board. Once the player object goes inactive, Update
 * starts a single death coroutine that records stats, picks the end screen and play buttons, and
 * saves new bests. Most persistent state lives in PlayerPrefs keys, and the order matters: for
 * example, "Tutorial Seen" decides whether startGame opens the tutorial first, and CloseTutorial
 * saves it before calling startGame again.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Tip strings; the death routine picks one at random for tipText each time it prepares the
    /// dead screen.
    /// </summary>
    public string[] tips;

    public Text tipText;

    public int INITIAL_TILE_COUNT = 1;
    /// <summary>
    /// Number of AI pudges spawned in Start. It also fixes noOfPudgesWithSkin at 30 percent in
    /// integer arithmetic, so 40 gives 12.
    /// </summary>
    public int INITIAL_PUDGE_COUNT = 40;
    public int INITIAL_PIECE_COUNT = 100;
    public int INITIAL_BOOST_PIECE_COUNT = 10;

    public GameObject tutorial;

    /// <summary>
    /// True until the player starts a round. While it is true, Update never opens the death flow
    /// even though the player is inactive, and postTwitter does not unlock its skin.
    /// </summary>
    public bool startedFirst;
    public bool unlockScreenOpened;
    public bool isAdvWatched;
    /// <summary>
    /// Together with isAdvWatched, this picks the play buttons on death. startWithHalfPoints sets
    /// both flags and resetAdv clears both.
    /// </summary>
    public bool advUsed;

    public bool startBiggerReady;
    /// <summary>
    /// Score the player must reach, with a rewarded ad available, before the start-bigger button is
    /// offered on death.
    /// </summary>
    private int startBiggerTreshold = 100;

    public bool ratePanelShowed;
    public bool isSkinEquipped;

    /// <summary>
    /// 0 until setRateButtonPressed records a "no". Any other value stops the rate panel from
    /// opening on its own and shows the rate button instead. Start loads it from prefs.
    /// </summary>
    public int rateNoPressed;
    /// <summary>
    /// 0 means opened from the entry screen, 1 from the dead screen and 2 from startGame;
    /// CloseTutorial routes on this value.
    /// </summary>
    public int tutorialMode;

    public int pScore;

    /// <summary>
    /// Half-extent of the square map. Start builds MIN_VECTOR and MAX_VECTOR from it, so 65 gives
    /// -65..65 on each axis.
    /// </summary>
    public float MAX_MAP_X = 65;
    public float MAX_MAP_Y = 65;
    public Vector2 MIN_VECTOR;
    public Vector2 MAX_VECTOR;

    /// <summary>
    /// Hook counters that the death routine sends to analytics and then resets, so each round is
    /// reported on its own.
    /// </summary>
    public int hookCancelCount;
    public int hookCount;

    public GameObject player;
    /// <summary>
    /// 1-based rank of the player, recomputed by printScores every frame.
    /// </summary>
    public int playerRank;
    public int noOfPudgesWithSkin;
    public GameObject playerName;

    public Hashtable scoreBoardHT;
    public GameObject inputField;
    public GameObject deadInputField;

    public CnControls.SimpleJoystick joyStick;

    public CnControls.SimpleButton boostButtone;

    /// <summary>
    /// Single shared instance, assigned in Awake by the first GameManager to wake.
    /// </summary>
    public static GameManager Instance;

    /// <summary>
    /// Parallel lists rebuilt by printScores; index k in scores belongs to names[k], and every swap
    /// keeps them paired.
    /// </summary>
    List<int> scores = new List<int>();
    List<string> names = new List<string>();

    /// <summary>
    /// Index of the pudge the camera spectates. The for loops below declare their own i, which
    /// hides this field inside them.
    /// </summary>
    public int i;
    public int killCount;
    public int playCount;
    /// <summary>
    /// Seconds since spectate last switched targets.
    /// </summary>
    public float timer;
    public float advTimer;
    /// <summary>
    /// Seconds alive in the current round. startGame resets it, and the death routine compares it
    /// against 15 and 20.
    /// </summary>
    public float dieTime;
    public Hook hook;

    public GameObject Cameraobject;
    public GameObject tilePrefab;
    public List<GameObject> tiles;
    public List<GameObject> pudges;
    /// <summary>
    /// Nickname pool loaded from Resources in Start.
    /// </summary>
    public List<string> pNames;

    public GameObject skinUnlockedScreen;


    public GameObject ratePanel;
    public GameObject rateButton;
    public GameObject tutorialObjects;
    public GameObject entryScreen;
    public GameObject screenShotScreen;
    public GameObject deadScreen;
    public GameObject gameScreen;

    public GameObject scoreBoard;
    public GameObject lastPlayerScore;
    public GameObject bestPlayerScore;
    public GameObject lastKill;
    public GameObject bestKill;

    public GameObject playerScore;
    public GameObject playerScoreNumber;
    public GameObject playerKillCount;

    public GameObject tutorialScreen;

    public Button startBiggerButton;
    public Button bigPlayButton;
    public Button littlePlayButton;

    /// <summary>
    /// Set when the death coroutine starts and cleared by startGame. It keeps Update from starting
    /// the coroutine again every frame while the player stays inactive.
    /// </summary>
    bool deadSceneFlag;

    /// <summary>
    /// Palette built in Awake. The "Player Color" pref indexes it, so saved values must stay within
    /// its 20 entries.
    /// </summary>
    public List<Color> colorList;

    /// <summary>
    /// getRandomSkin reads indexes 0 to 2, so this list needs at least three entries.
    /// </summary>
    public List<Color> skinColors;

    public GameObject facebookButton;
    public GameObject twitterButton;

    public GameObject playerSkin;
    public GameObject hookSkin;

    public GameObject thousandPointSkin;
    public GameObject fiftyKillSkin;
    public GameObject facebookLikeSkin;
    public GameObject hundredKillSkin;
    public GameObject firstPlaceAchievement;
    public GameObject shareFacebookSkin;
    public GameObject shareTwitterSkin;
    public GameObject skinsHead;

    Text tutorialScreenText;

    SkeletonAnimation tutorialAnimation;

    public RawImage screenshotImage;
    public RawImage skinImage;

    public ParticleSystem tutorialParticle;

    /// <summary>
    /// Length of one tutorial animation loop. It is read when the tutorial opens and used by
    /// AnimationRoutine to find the phase.
    /// </summary>
    float endTime;

    void Awake()
    {
        // Integer math: 40 * 30 / 100 = 12.
        noOfPudgesWithSkin = INITIAL_PUDGE_COUNT * 30 / 100;
        // Any nonzero saved value counts as ready; a key that was never set reads as 0.
        if (PlayerPrefs.GetInt("StartBiggerReady") == 0)
            startBiggerReady = false;
        else
            startBiggerReady = true;

        hook = player.GetComponent<Hook>();

        // Unity ignores targetFrameRate while vSyncCount is nonzero, so vsync is turned off first.
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = 60;

        playCount = 0;

        // Both name fields are filled from the saved name; startGame saves back whichever field
        // was visible.
        inputField.GetComponentInChildren<InputField>().text = PlayerPrefs.GetString("Player Name");
        deadInputField.GetComponentInChildren<InputField>().text = PlayerPrefs.GetString("Player Name");
        startedFirst = true;
        advUsed = false;

        // The first instance becomes Instance. A duplicate destroys only this component, and the
        // rest of Awake still runs for it.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(this);
        }


        // The index comments match list positions, which is what the saved "Player Color" value
        // refers to.
        colorList = new List<Color>();

        //0
        colorList.Add(new Color(252f / 255,118f / 255,119f / 255));

        //1
        colorList.Add(new Color(255f / 255,232f / 255,105f / 255));

        //2
        colorList.Add(new Color(124f / 255,255f / 255,110f / 255));

        //3
        colorList.Add(new Color(118f / 255,238f/ 255,252f / 255));

        //4
        colorList.Add(new Color(132f / 255,164f / 255,255f / 255));

        //5
        colorList.Add(new Color(255f / 255,123f / 255,216f/ 255));

        //6
        colorList.Add(new Color(216f / 255,110f / 255,255f / 255));

        //7
        colorList.Add(new Color(230f / 255,207f / 255,249f/ 255));

        //8
        colorList.Add(new Color(235f / 255,174f / 255,171f / 255));

        //9
        colorList.Add(new Color(20f / 255,189f / 255,64f / 255));

        //10
        colorList.Add(new Color(188f / 255,231f / 255,27f / 255));

        //11
        colorList.Add(new Color(133f / 255,112f / 255,129f / 255));

        //12
        colorList.Add(new Color(245f / 255,147f / 255,24f / 255));

        //13
        colorList.Add(new Color(199f / 255,87f / 255,88f / 255));

        //14
        colorList.Add(new Color(92f / 255, 115f / 255, 228f / 255));

        //15
        colorList.Add(new Color(1, 1, 1));

        //16
        colorList.Add(new Color(253f / 255, 239f / 255, 218f / 255));

        //17
        colorList.Add(new Color(70f / 255, 151f / 255, 207f / 255));

        //18
        colorList.Add(new Color(106f / 255, 195f / 255, 149f / 255));

        //19
        colorList.Add(new Color(150f / 255, 150f / 255, 150f / 255));

        // The tutorial screen's child at index 2 must carry the Text that AnimationRoutine writes
        // to.
        tutorialAnimation = tutorial.GetComponent<SkeletonAnimation>();
        tutorialScreenText = tutorialScreen.transform.GetChild(2).GetComponent<Text>();
    }

    void Start()
    {
        // Restores pref-based skin unlocks before any skin UI is used.
        checkKillAchievments();

        getLikeButtons();

        // EquippedSkinNumber is a child index under skinsHead. An unset key reads as 0, so child 0
        // is used on first launch.
        playerSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(PlayerPrefs.GetInt("EquippedSkinNumber")).GetComponent<SkinController>().skinSprite;
        playerSkin.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(PlayerPrefs.GetInt("EquippedSkinNumber")).GetComponent<SkinController>().skinSprite1;
        hookSkin.GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(PlayerPrefs.GetInt("EquippedSkinNumber")).GetComponent<SkinController>().skinSpriteHook;

        skinsHead.transform.GetChild(PlayerPrefs.GetInt("EquippedSkinNumber")).GetComponent<SkinController>().equip();

        // Stays false for the default skin, which lets startGame apply the saved Player Color
        // instead.
        if (!skinsHead.transform.GetChild(PlayerPrefs.GetInt("EquippedSkinNumber")).GetComponent<SkinController>().isDefault)
        {
            Instance.isSkinEquipped = true;
        }
        else
        {
            Instance.isSkinEquipped = false;
        }

        // Must run before spawning here and before startGame's spawn search, since both use these
        // bounds.
        MIN_VECTOR = new Vector2(-MAX_MAP_X, -MAX_MAP_Y);
        MAX_VECTOR = new Vector2(MAX_MAP_X, MAX_MAP_Y);

        TextAsset nickNames = Resources.Load<TextAsset>("nickNames");
        // Splitting on both CR and LF and dropping empty entries keeps CRLF line endings from
        // producing blank names.
        var lines = nickNames.text.Split(new[] { '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < lines.Length; i++)
        {
            pNames.Add(lines[i]);
        }

        // Each AI pudge gets a nickname drawn with replacement, so two pudges can share a name.
        // AIManager's pudges and locations lists are filled in step, one entry per pudge.
        for (int i = 0; i < INITIAL_PUDGE_COUNT; i++)
        {

            pudges.Add(PoolManager.Instance.Spawn("Pudges", MIN_VECTOR, MAX_VECTOR, Quaternion.identity));
            pudges[i].GetComponent<Pudge>().SetName(pNames[UnityEngine.Random.Range(0, pNames.Count)]);
            AIManager.Instance.pudges.Add(pudges[i].transform);
            AIManager.Instance.locations.Add(pudges[i].transform.position);
        }

        for (int i = 0; i < INITIAL_BOOST_PIECE_COUNT; i++)
        {
            PoolManager.Instance.Spawn("BoostPieces", MIN_VECTOR, MAX_VECTOR, Quaternion.identity);
        }

        // The player is appended after the AI pudges added above, so it follows them in both
        // AIManager lists.
        AIManager.Instance.pudges.Add(player.transform);
        AIManager.Instance.locations.Add(player.transform.position);

        for (int i = 0; i < INITIAL_PIECE_COUNT; i++)
        {
            PoolManager.Instance.Spawn("NaturalPieces", MIN_VECTOR, MAX_VECTOR, Quaternion.identity);
        }

        // Raised sorting order so the tutorial animation draws over renderers with lower orders.
        tutorial.GetComponent<MeshRenderer>().sortingOrder = 42;

        rateNoPressed = PlayerPrefs.GetInt("RateNoPressed");

        // Counted once per launch. The death routine needs a value of at least 3 before it
        // considers the rate panel.
        PlayerPrefs.SetInt("Session Number", PlayerPrefs.GetInt("Session Number") + 1);

        lastKill.GetComponent<Text>().text = "" + 0;
        lastPlayerScore.GetComponent<Text>().text = "" + 0;
        bestKill.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best Kill");
        bestPlayerScore.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best Score");

        // If "Played" is unset, the entry screen opens. Otherwise the dead screen opens with only
        // the big play button shown.
        if (PlayerPrefs.GetInt("Played") == 0)
        {
            entryScreen.SetActive(true);
            gameScreen.SetActive(false);
            deadScreen.SetActive(false);
        }
        else
        {
            deadScreen.SetActive(true);
            entryScreen.SetActive(false);
            gameScreen.SetActive(false);
            startBiggerButton.gameObject.SetActive(false);
            bigPlayButton.gameObject.SetActive(true);
            littlePlayButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so the result is 1, 2 or 3. Skin n uses
    /// skinColors[n-1] and skinsHead child n. Skin 1 sets only the head sprite on child 0 and the
    /// hook, while skins 2 and 3 also set child 1.
    /// </summary>
    public void getRandomSkin(Pudge pudge)
    {
        int randomSkinNumber = UnityEngine.Random.Range(1, 4);

        pudge.isSkinEquipped = true;

        if (randomSkinNumber == 1)
        {
            pudge.teamColor = Instance.skinColors[randomSkinNumber - 1];

            pudge.pudgeSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSprite;
            pudge.hookSkin.GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSpriteHook;
        }
        else if (randomSkinNumber == 2)
        {
            pudge.teamColor = Instance.skinColors[randomSkinNumber - 1];

            pudge.pudgeSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSprite;
            pudge.pudgeSkin.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSprite1;
            pudge.hookSkin.GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSpriteHook;
        }
        else if (randomSkinNumber == 3)
        {
            pudge.teamColor = Instance.skinColors[randomSkinNumber - 1];

            pudge.pudgeSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSprite;
            pudge.pudgeSkin.transform.GetChild(1).GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSprite1;
            pudge.hookSkin.GetComponent<SpriteRenderer>().sprite = skinsHead.transform.GetChild(randomSkinNumber).GetComponent<SkinController>().skinSpriteHook;
        }
    }

    /// <summary>
    /// Uniform pick over all palette entries.
    /// </summary>
    public Color getRandomColor()
    {
        return colorList[UnityEngine.Random.Range(0, colorList.Count)];
    }

    /// <summary>
    /// Bursts the hooked pudge into small pieces at its position and spawns one big piece near the
    /// hook, which it returns. The piece count is hookSize.x * 1.5, truncated, so a hook size of 10
    /// gives 15 pieces.
    /// </summary>
    public GameObject divideIntoPieces(GameObject pudge, GameObject hook)
    {
        Vector3 middle = hook.transform.position;
        float angle = 1;
        int rayCount = (int)((pudge.GetComponentInChildren<Hook>().hookSize.x * 1.5f) / angle);

        GameObject[] gameObjects = new GameObject[rayCount];

        // 100 / (rayCount + 1) is integer division, converted to float afterward. With 15 pieces
        // this gives 100 / 16 = 6 degrees per step.
        float Groupangle = 100 / (rayCount + 1);
        for (int i = 0; i < rayCount; i++)
        {
            gameObjects[i] = PoolManager.Instance.Spawn("Pieces", new Vector2(pudge.transform.position.x, pudge.transform.position.y), Quaternion.identity);
            float GroupOffsetAngle = Groupangle * i;
            gameObjects[i].GetComponent<Piece>().fromExplosion = true;

            gameObjects[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = pudge.GetComponent<Pudge>().teamColor;

            // Each piece is pushed along the hook-to-piece vector, rotated by an offset whose sign
            // alternates (+0, -6, +12, -18 ...) so the pieces fan to both sides. The vector is not
            // normalized, so force grows with distance, scaled by 120 times 4 or 5.
            Vector3 calculatedPosition = (gameObjects[i].transform.position - middle);
            calculatedPosition = Quaternion.Euler(0f, 0f, GroupOffsetAngle * Mathf.Pow(-1, i)) * calculatedPosition;
            gameObjects[i].GetComponent<Rigidbody2D>().AddForce(calculatedPosition * 120f * UnityEngine.Random.Range(4, 6));
        }

        Vector3 bigPieceDirection = (pudge.transform.position - middle);

        // Places the big piece half a unit from the hook on the side away from the pudge. With the
        // hook at (0,0) and the pudge at (3,0), it lands at (-0.5,0).
        GameObject bigPiece = PoolManager.Instance.Spawn("BigPieces", new Vector3(hook.transform.position.x, hook.transform.position.y) - bigPieceDirection.normalized / 2, Quaternion.identity);
        bigPiece.GetComponentInChildren<SpriteRenderer>().color = pudge.GetComponent<Pudge>().teamColor;
        // Worth 12 points per unit of hook size, so a size of 10 gives 120.
        bigPiece.GetComponent<BigPiece>().pieceScore = pudge.GetComponent<Pudge>().hook.hookSize.x * 12;

        return bigPiece;
    }

    /// <summary>
    /// Uses the same fan as divideIntoPieces, but the base direction is measured from a unit point
    /// (sin a, cos a) in world coordinates rather than from the hook. The hook argument only sets
    /// the piece count, the force is 2 times 4 or 5, and nothing is returned.
    /// </summary>
    public void pudgesDivided(GameObject pudge, GameObject hook)
    {
        float angle = 1;
        int rayCount = (int)((hook.GetComponent<Hook>().hookSize.x * 1.5f) / angle);

        GameObject[] gameObjects = new GameObject[rayCount];

        float Groupangle = 100 / (rayCount + 1);
        for (int i = 0; i < rayCount; i++)
        {
            gameObjects[i] = PoolManager.Instance.Spawn("Pieces", new Vector2(pudge.transform.position.x, pudge.transform.position.y), Quaternion.identity);
            float GroupOffsetAngle = Groupangle * i;
            gameObjects[i].GetComponent<Piece>().fromExplosion = true;
            gameObjects[i].transform.GetChild(0).GetComponent<SpriteRenderer>().color = pudge.GetComponent<Pudge>().teamColor;
            float getEquationX = Mathf.Sin(Mathf.Deg2Rad * GroupOffsetAngle) * 1;
            float getEquationY = Mathf.Cos(Mathf.Deg2Rad * GroupOffsetAngle) * 1;

            Vector3 hookPosition = new Vector3(getEquationX, getEquationY, 0);
            Vector3 calculatedPosition = (gameObjects[i].transform.position - hookPosition);
            calculatedPosition = Quaternion.Euler(0f, 0f, GroupOffsetAngle * Mathf.Pow(-1, i)) * calculatedPosition;
            gameObjects[i].GetComponent<Rigidbody2D>().AddForce(calculatedPosition * 2f * UnityEngine.Random.Range(4, 6));
        }
    }

    /// <summary>
    /// Clears the saved ready flag and starts the round right after requesting the ad; this method
    /// does not wait for the ad's outcome.
    /// </summary>
    public void ShowIncentivizedAd()
    {
        PlayerPrefs.SetInt("StartBiggerReady", 0);
        AdManager.instance.ShowIncentivizedAd(AdManager.IncentivizedAdType.BiggerBase);
        startBiggerReady = false;
        PlayerPrefs.SetInt("StartBiggerReady", 0);
        startWithHalfPoints();
    }

    /// <summary>
    /// Sets both ad flags, so the next death routine shows only the plain play button.
    /// </summary>
    void startWithHalfPoints()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AD_incentivized");
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_startBigger");
        isAdvWatched = true;
        advUsed = true;
        startGame(player);
    }

    /// <summary>
    /// Clears both flags, so a later qualifying death offers start-bigger again.
    /// </summary>
    public void resetAdv()
    {
        isAdvWatched = false;
        advUsed = false;
    }

    /// <summary>
    /// On the first call with the tutorial unseen, this only opens the tutorial in mode 2.
    /// CloseTutorial saves "Tutorial Seen" and calls back, so the second pass starts the round.
    /// </summary>
    public void startGame(GameObject player)
    {
        AdManager.instance.StartCountDown();
        unlockScreenOpened = false;

        // Applies the saved colour only for the default skin; equipped skins keep their own
        // teamColor.
        if (!isSkinEquipped)
        {
            player.GetComponent<Pudge>().teamColor = colorList[PlayerPrefs.GetInt("Player Color")];
        }


        if (PlayerPrefs.GetInt("Tutorial Seen") == 0)
        {
            entryScreen.SetActive(false);
            tutorialScreen.SetActive(true);
            tutorialMode = 2;

            tutorialObjects.SetActive(true);

            // Records the loop length and rewinds the animation before AnimationRoutine reads
            // them.
            endTime = tutorialAnimation.state.GetCurrent(0).EndTime;
            tutorialAnimation.state.GetCurrent(0).time = 0;

            StartCoroutine(AnimationRoutine());
        }
        else
        {
            // Clearing deadSceneFlag re-arms the death routine for this round, and killCount and
            // dieTime start again from zero.
            deadSceneFlag = false;
            scoreBoard.SetActive(true);
            killCount = 0;
            dieTime = 0;
            gameScreen.SetActive(true);
            entryScreen.SetActive(false);

            // Zeroes the axes and the boost press so input held at the last death does not carry
            // over, then puts the knob (child 1) back at a fixed anchored position.
            joyStick.VerticalAxis.Value = 0;
            joyStick.HorizintalAxis.Value = 0;
            boostButtone._virtualButton.IsPressed = false;

            joyStick.transform.GetChild(1).GetComponent<RectTransform>().anchoredPosition = new Vector3(-25.00005f, -28.49999f, 0);

            // From here on Update may open the death flow when the player goes inactive.
            startedFirst = false;

            string nickName = "";

            // Takes the name from whichever field is on screen: the dead-screen field when
            // restarting from the dead screen, otherwise the entry field. It is saved in both
            // cases.
            if (!deadScreen.activeInHierarchy)
            {
                nickName = inputField.GetComponentInChildren<InputField>().text;
                player.GetComponent<Pudge>().SetName(nickName);
				PlayerPrefs.SetString("Player Name", nickName);
            }
            else
            {
                nickName = deadInputField.GetComponentInChildren<InputField>().text;
                player.GetComponent<Pudge>().SetName(nickName);
				PlayerPrefs.SetString("Player Name", nickName);
            }

            // Rejection sampling: picks a random point inset 10 from each edge (-55..55 for a map
            // of 65) and retries while any pudge is within 15 units. There is no retry limit, so
            // the pudge count and map size must leave such a spot.
            Vector2 playerPosition = Vector2.zero;
            bool loopFlag = false;

            while (!loopFlag)
            {
                loopFlag = true;

                playerPosition = new Vector2(UnityEngine.Random.Range(MIN_VECTOR.x + 10, MAX_VECTOR.x - 10), UnityEngine.Random.Range(MIN_VECTOR.y + 10, MAX_VECTOR.y - 10));

                for (int i = 0; i < pudges.Count; i++)
                {
                    if (Vector2.Distance(pudges[i].transform.position, playerPosition) < 15)
                    {
                        loopFlag = false;
                    }
                }
            }

            player.transform.position = playerPosition;

            // Update watches this object's active state; the player going inactive is what
            // triggers the death flow.
            player.SetActive(true);

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_play");
        }
    }

    /// <summary>
    /// Called every frame while the player is inactive. Every 5 seconds it moves the camera to the
    /// next pudge with a look-ahead of 3. Past the end the index becomes 0 but timer is not reset,
    /// so the next frame goes straight to index 1.
    /// </summary>
    public void spectate()
    {
        timer += Time.deltaTime;

        if (timer > 5)
        {
            i++;

            if (i < pudges.Count)
            {
                Cameraobject.GetComponent<UnityStandardAssets._2D.Follow2DCamera>().lookAheadFactor = 3;
                Cameraobject.GetComponent<UnityStandardAssets._2D.Follow2DCamera>().target = pudges[i].gameObject.transform;
                timer = 0;
            }
            else
            {
                i = 0;
            }
        }
    }

    /// <summary>
    /// Collects the scores of every AI pudge plus the player, sorts them in descending order, sets
    /// playerRank, marks the leader and writes the top five board rows.
    /// </summary>
    public void printScores()
    {
        names.Clear();
        scores.Clear();

        for (int i = 0; i < pudges.Count; i++)
        {
            scores.Add(pudges[i].GetComponent<Pudge>().score);
            names.Add(pudges[i].GetComponent<Pudge>().name);
        }

        scores.Add(player.GetComponent<Pudge>().score);
        names.Add(player.GetComponent<Pudge>().name);

        // Selection sort: for each i it finds the largest score from i onward and swaps both
        // lists. The comparison is strict, so the earliest of equal scores wins. For example,
        // [5,9,7] becomes [9,5,7] and then [9,7,5].
        for (int i = 0; i < scores.Count; i++)
        {
            int temp = scores[i];
            int index = i;

            for (int j = i; j < scores.Count; j++)
            {
                if (scores[j] > temp)
                {
                    temp = scores[j];
                    index = j;
                }
            }

            int tempScore = scores[i];
            scores[i] = scores[index];
            scores[index] = tempScore;

            string tempName = names[i];
            names[i] = names[index];
            names[index] = tempName;

            // Rank comes from matching the player's GameObject name. If an AI pudge shares that
            // name, the later match, meaning the lower rank, is the one that remains.
            if (names[i].Equals(player.name))
            {
                playerRank = i + 1;

                // Child 0's child 2 is the leader marker; it is shown in white only when the
                // player ranks first.
                if (playerRank == 1)
                {
                    player.transform.GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                    player.transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                }
                else
                {
                    player.transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                }
            }
        }

        // Writes five rows, so it needs at least five entries (AI pudges plus the player) and five
        // scoreBoard children, each with a Text and a child Text.
        for (int i = 0; i < 5; i++)
        {
            if (i == 0)
            {
                // Every AI pudge whose name equals the top name gets the leader marker, and all
                // others have it hidden.
                for (int j = 0; j < pudges.Count; j++)
                {
                    if (names[0].Equals(pudges[j].name))
                    {
                        pudges[j].transform.GetChild(0).GetChild(2).GetComponent<SpriteRenderer>().color = Color.white;
                        pudges[j].transform.GetChild(0).GetChild(2).gameObject.SetActive(true);
                    }
                    else
                    {
                        pudges[j].transform.GetChild(0).GetChild(2).gameObject.SetActive(false);
                    }
                }
            }

            // The player's row is drawn in yellow; every other row is white.
            if (names[i].Equals(player.name))
                scoreBoard.transform.GetChild(i).GetComponent<Text>().color = new Color(255f/255, 246f/255,0);
            else
                scoreBoard.transform.GetChild(i).GetComponent<Text>().color = Color.white;


            scoreBoard.transform.GetChild(i).GetComponent<Text>().text = (i + 1) + ". " + names[i];
            scoreBoard.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = "" + scores[i];
        }

    }

    public void setStartedFirst()
    {
        startedFirst = true;
    }

    /// <summary>
    /// Saves the "no" answer, so later deaths show the rate button instead of the panel.
    /// </summary>
    public void setRateButtonPressed()
    {
        rateNoPressed = 1;
        PlayerPrefs.SetInt("RateNoPressed", 1);
        ratePanelShowed = false;
    }

    /// <summary>
    /// printScores runs before the HUD reads playerRank, so the rank shown is this frame's.
    /// </summary>
    void Update()
    {
        setUpdateAchievements();

        advTimer += Time.deltaTime;

        printScores();

        playerScoreNumber.GetComponent<Text>().text = "" + player.GetComponent<Pudge>().score;
        playerScore.GetComponent<Text>().text = "" + (playerRank);
        playerKillCount.GetComponent<Text>().text = "" + (killCount);

        pScore = player.GetComponent<Pudge>().score;

        if (!player.gameObject.activeInHierarchy)
        {
            // Starts once per round, because the coroutine sets deadSceneFlag before its first
            // yield and the next frame's check then fails.
            if (!startedFirst && !deadSceneFlag)
            {
                timer = 0;
                StartCoroutine(getDeadSceneRoutine());
            }

            spectate();
        }
        else
        {
            dieTime += Time.deltaTime;
            // While the player is alive, the camera follows it with no look-ahead, undoing
            // spectate's settings.
            Cameraobject.GetComponent<UnityStandardAssets._2D.Follow2DCamera>().target = player.gameObject.transform;
            Cameraobject.GetComponent<UnityStandardAssets._2D.Follow2DCamera>().lookAheadFactor = 0;
        }
    }

    IEnumerator getDeadSceneRoutine()
    {
        getLikeButtons();

        deadSceneFlag = true;

        // For a top-five rank, the screenshot is taken before the 2-second wait so it captures the
        // moment of death; OpenScreenshotScreen shows it later.
        if (playerRank <= 5)
        {
            yield return StartCoroutine(CaptureScreenshot.instance.TakeScreenshotWithLogoCoroutine());
        }

        yield return new WaitForSeconds(2);

        // If the dead screen is already visible, this screen setup is skipped, but the button
        // logic, stats and bests below still run.
        if (!deadScreen.activeSelf)
        {
            tipText.text = tips[UnityEngine.Random.Range(0, tips.Length)];

            playCount += 1;
            Camera.main.GetComponent<tk2dCamera>().ZoomFactor = 0.74f;


            // Needs the third session or later and the app not yet rated. If the player never said
            // "no", the panel replaces the dead screen only after more than 20 seconds alive and a
            // score above 150, for example 25 seconds and 200 points. If they did say "no", the
            // rate button appears instead.
            if (PlayerPrefs.GetInt("Session Number") >= 3 && PlayerPrefs.GetInt("Rated") == 0)
            {
                if (rateNoPressed == 0)
                {
                    if (dieTime > 20 && pScore > 150)
                    {
                        ratePanelShowed = true;
                        ratePanel.SetActive(true);
                        deadScreen.SetActive(false);
                    }
                    else
                    {
                        ratePanel.SetActive(false);
                    }
                }
                else
                {
                    rateButton.SetActive(true);
                }
            }

            deadInputField.GetComponentInChildren<InputField>().text = PlayerPrefs.GetString("Player Name");

            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UX_hook_throw", hookCount);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UX_hook_cancel", hookCancelCount);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GD_playSessionTime", dieTime);

            hookCount = 0;
            hookCancelCount = 0;

            // A top-five rank opens the screenshot screen unless the rate panel took its place.
            // Otherwise the dead screen opens directly and "Played" is saved, so the next launch
            // starts on the dead screen.
            if (playerRank <= 5)
            {
                if (!ratePanelShowed)
                {
                    OpenScreenshotScreen();
                }
            }
            else
            {
                entryScreen.SetActive(false);
                gameScreen.SetActive(false);
                scoreBoard.SetActive(false);
                PlayerPrefs.SetInt("Played", 1);
                deadScreen.SetActive(true);
                Camera.main.GetComponent<tk2dCamera>().ZoomFactor = 0.74f;
            }

            // Shows an interstitial only after rounds longer than 15 seconds, and skips it only
            // when both the rate panel and the unlock screen were opened.
            if (dieTime > 15)
            {
                if (!ratePanelShowed || !unlockScreenOpened)
                {
                    if (AdManager.instance.ShowInterstitialAd())
                    {
                        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("AD_interstitial");
                    }
                }
            }
        }

        // This branch runs whenever the BiggerBase rewarded ad is unavailable, or when the score
        // is below 100 and the ready flag is unset; it shows only the big play button. The else
        // branch therefore means an ad is available and either the score is at least 100 or the
        // ready flag was set earlier.
        if (((pScore < startBiggerTreshold) || !AdManager.instance.IsIncentivizedAdAvaiable(AdManager.IncentivizedAdType.BiggerBase))
            && (!startBiggerReady || (startBiggerReady && !AdManager.instance.IsIncentivizedAdAvaiable(AdManager.IncentivizedAdType.BiggerBase))))
        {
            startBiggerButton.gameObject.SetActive(false);
            bigPlayButton.gameObject.SetActive(true);
            littlePlayButton.gameObject.SetActive(false);
        }
        else
        {
            PlayerPrefs.SetInt("exceed200", 1);

            // If both flags are set, start-bigger was just used, so only plain play is shown. If
            // both are clear, start-bigger and little play are offered and the ready flag is saved
            // so the offer survives a restart. For example, a score of 120 with an ad available
            // and no ad used lands in the second case.
            if (isAdvWatched && advUsed)
            {
                startBiggerButton.gameObject.SetActive(false);
                bigPlayButton.gameObject.SetActive(true);
                littlePlayButton.gameObject.SetActive(false);
            }
            else if (!isAdvWatched && !advUsed)
            {
                startBiggerButton.gameObject.SetActive(true);
                bigPlayButton.gameObject.SetActive(false);
                littlePlayButton.gameObject.SetActive(true);

                if (!startBiggerReady)
                {
                    PlayerPrefs.SetInt("StartBiggerReady", 1);
                    startBiggerReady = true;
                }
            }
            else if (!isAdvWatched && advUsed)
            {
                startBiggerButton.gameObject.SetActive(false);
                littlePlayButton.gameObject.SetActive(false);

            }
        }

        // Runs on every death: adds the round's kills to the lifetime total and fills the
        // last-round labels.
        PlayerPrefs.SetInt("Total Kill Count", PlayerPrefs.GetInt("Total Kill Count") + killCount);

        lastKill.GetComponent<Text>().text = "" + killCount;
        lastPlayerScore.GetComponent<Text>().text = "" + pScore;

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GD_kills", killCount);
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GD_score", pScore);

        // Re-applies pref-based unlocks after the round.
        checkKillAchievments();

        // New bests are saved, logged and submitted to the leaderboard. The labels below are
        // refreshed from prefs afterward, so they show the updated values.
        if (killCount > PlayerPrefs.GetInt("Best Kill"))
        {
            PlayerPrefs.SetInt("Best Kill", killCount);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GD_bestKill", killCount);
            SocialPlatformsManager.instance.SendBestKill(killCount);
        }

        if (pScore > PlayerPrefs.GetInt("Best Score"))
        {
            PlayerPrefs.SetInt("Best Score", pScore);
            GameAnalyticsSDK.GameAnalytics.NewDesignEvent("GD_bestScore", pScore);
            SocialPlatformsManager.instance.SendHighscore(pScore);
        }

        bestKill.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best Kill");
        bestPlayerScore.GetComponent<Text>().text = "" + PlayerPrefs.GetInt("Best Score");
    }

    /// <summary>
    /// Hides the play UI, shows the screenshot the death routine captured and saves "Played".
    /// </summary>
    void OpenScreenshotScreen()
    {
        entryScreen.SetActive(false);
        gameScreen.SetActive(false);
        scoreBoard.SetActive(false);

        screenshotImage.texture = CaptureScreenshot.instance.ScreenshotWithLogoTexture;


        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_POPUP_leaderboard");

        screenShotScreen.SetActive(true);
        PlayerPrefs.SetInt("Played", 1);
    }

    /// <summary>
    /// Marks the skin as equipped and unlocked, clears isEquipped on every other child by name,
    /// refreshes each child with enableSkins and then equips the skin. Child names must be unique,
    /// or a same-named child stays equipped.
    /// </summary>
    void openSkinUnlockedScreen(GameObject skin)
    {
        skinUnlockedScreen.SetActive(true);
        unlockScreenOpened = true;

        skin.GetComponent<SkinController>().isEquipped = true;
        skin.GetComponent<SkinController>().isLocked = false;

        for (int i = 0; i < skinsHead.transform.childCount; i++)
        {
            if (skinsHead.transform.GetChild(i).name != skin.name)
            {
                skinsHead.transform.GetChild(i).GetComponent<SkinController>().isEquipped = false;
            }
            skinsHead.transform.GetChild(i).GetComponent<SkinController>().enableSkins();
        }

        skin.GetComponent<SkinController>().equip();
    }

    /// <summary>
    /// Fires once: when best kills reach 50 or more and the pref is unset. The pref is set first so
    /// later calls skip, and the unlock screen opens after waitForopen's 1-second delay.
    /// </summary>
    public void setKillAchievements()
    {
        if (PlayerPrefs.GetInt("Best Kill") >= 50 && PlayerPrefs.GetInt("FiftyKillAchievement") != 1)
        {
            PlayerPrefs.SetInt("FiftyKillAchievement", 1);
            skinImage.texture = fiftyKillSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            fiftyKillSkin.GetComponent<SkinController>().isLocked = false;
            StartCoroutine(waitForopen(fiftyKillSkin));
        }
    }

    void setUpdateAchievements()
    {
        if (PlayerPrefs.GetInt("Share on Facebook") == 1 && PlayerPrefs.GetInt("ShareFacebookAchievement") != 1)
        {

        }

        if (PlayerPrefs.GetInt("Share on Twitter") == 1 && PlayerPrefs.GetInt("ShareTwitterAchievement") != 1)
        {

        }
    }

    /// <summary>
    /// Unlocks the skins whose pref flags are set; it only unlocks and never relocks.
    /// </summary>
    void checkKillAchievments()
    {
        if (PlayerPrefs.GetInt("Facebook Liked") == 1)
        {
            facebookLikeSkin.GetComponent<SkinController>().isLocked = false;
        }

        if (PlayerPrefs.GetInt("ShareFacebookAchievement") == 1)
        {
            shareFacebookSkin.GetComponent<SkinController>().isLocked = false;
        }

        if (PlayerPrefs.GetInt("ShareTwitterAchievement") == 1)
        {
            shareTwitterSkin.GetComponent<SkinController>().isLocked = false;
        }
    }

    /// <summary>
    /// Mode 0 hides the entry screen and mode 1 hides the dead screen; any other value hides
    /// neither. The animation is rewound before the text loop starts.
    /// </summary>
    public void getTutorialScene(int mode) // mode 0 from entry , mode 1 from dead
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_tutorial");

        tutorialMode = mode;

        if (mode == 0)
        {
            entryScreen.SetActive(false);
        }
        else if (mode == 1)
        {
            deadScreen.SetActive(false);
        }

        endTime = tutorialAnimation.state.GetCurrent(0).EndTime;
        tutorialAnimation.state.GetCurrent(0).time = 0;

        StartCoroutine(AnimationRoutine());
    }

    /// <summary>
    /// Each frame maps the position within the loop to a message: below 35 percent of endTime the
    /// first, 35 to 70 percent the second, and the rest the third. Particles emit only between 80
    /// and 90 percent. For example, with endTime 2 and time 3.0, 3.0 mod 2 is 1.0, or 50 percent,
    /// so the second message shows.
    /// </summary>
    IEnumerator AnimationRoutine()
    {
        while (true)
        {
            if (tutorialAnimation.state.GetCurrent(0).time % endTime < endTime * 0.35f)
            {
                tutorialScreenText.text = "Collect blobies to grow your hook!";
            }
            else if (tutorialAnimation.state.GetCurrent(0).time % endTime >= endTime * 0.35f && tutorialAnimation.state.GetCurrent(0).time % endTime < endTime * 0.7f)
            {
                tutorialScreenText.text = "Don't get hit by other hooks!";
            }
            else
            {
                tutorialScreenText.text = "Use your boost to run away!";
            }

            if (tutorialAnimation.state.GetCurrent(0).time % endTime > endTime * 0.8f && tutorialAnimation.state.GetCurrent(0).time % endTime <= endTime*0.9f)
            {
                tutorialParticle.enableEmission = true;
            }
            else
            {
                tutorialParticle.enableEmission = false;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Saving "Rated" stops both the rate panel and the rate button logic on later deaths.
    /// </summary>
    public void rateApp()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_rateApp");

        PlayerPrefs.SetInt("Rated", 1);
        ratePanelShowed = false;
        Application.OpenURL(Utils.StorePageURLRate);
    }

    public void getLeaderboard()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_leaderboard");

        SocialPlatformsManager.instance.ShowLeaderboard();
    }

    /// <summary>
    /// Delays the unlock screen by one second.
    /// </summary>
    IEnumerator waitForopen(GameObject skin)
    {
        yield return new WaitForSeconds(1f);
        openSkinUnlockedScreen(skin);
    }

    /// <summary>
    /// The share flags are set first, so the check always sees 1, and the unlock runs only while
    /// the skin is still locked, so repeat shares skip the unlock screen. skinImage receives the
    /// skin preview for the skin-share methods.
    /// </summary>
    public void shareScreenShotFacebook()
    {
        PlayerPrefs.SetInt("ShareFacebookAchievement", 1);
        PlayerPrefs.SetInt("Share on Facebook", 1);

        if (PlayerPrefs.GetInt("ShareFacebookAchievement") == 1 && shareFacebookSkin.GetComponent<SkinController>().isLocked)
        {
            shareFacebookSkin.GetComponent<SkinController>().isLocked = false;
            skinImage.texture = shareFacebookSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            StartCoroutine(waitForopen(shareFacebookSkin));
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_facebook_Screenshot");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.FacebookShare("Hey! Check out #blobieio! Can you beat my score? " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotWithLogoTexture);

        MNP.HidePreloader();
    }

    public void shareScreenShotTwitter()
    {
        PlayerPrefs.SetInt("Share on Twitter", 1);
        PlayerPrefs.SetInt("ShareTwitterAchievement", 1);

        if (PlayerPrefs.GetInt("ShareTwitterAchievement") == 1 && shareTwitterSkin.GetComponent<SkinController>().isLocked)
        {
            shareTwitterSkin.GetComponent<SkinController>().isLocked = false;
            skinImage.texture = shareTwitterSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            StartCoroutine(waitForopen(shareTwitterSkin));
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_twitter_Screenshot");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.TwitterShare("Hey! Check out #blobieio! Can you beat my score? " + Utils.StorePageURL, CaptureScreenshot.instance.ScreenshotWithLogoTexture);

        MNP.HidePreloader();
    }

    /// <summary>
    /// Shares whatever skinImage holds; the as-cast yields null if that texture is not a Texture2D.
    /// </summary>
    public void shareSkinShotFacebook()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_facebook_SkinShare");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.FacebookShare("Hey! Check out #blobieio! Here is my new skin! " + Utils.StorePageURL, skinImage.texture as Texture2D);

        MNP.HidePreloader();
    }

    public void shareSkinShotTwitter()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_twitter_SkinShare");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.TwitterShare("Hey! Check out #blobieio! Here is my new skin! " + Utils.StorePageURL, skinImage.texture as Texture2D);

        MNP.HidePreloader();
    }

    /// <summary>
    /// Unlocks the skin the same way as shareScreenShotTwitter, but shares text only, with no
    /// image.
    /// </summary>
    public void shareScreenShotTwitterFromShop()
    {
        PlayerPrefs.SetInt("Share on Twitter", 1);
        PlayerPrefs.SetInt("ShareTwitterAchievement", 1);

        if (PlayerPrefs.GetInt("ShareTwitterAchievement") == 1 && shareTwitterSkin.GetComponent<SkinController>().isLocked)
        {
            shareTwitterSkin.GetComponent<SkinController>().isLocked = false;
            skinImage.texture = shareTwitterSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            StartCoroutine(waitForopen(shareTwitterSkin));
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_twitter_SkinShare");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.TwitterShare("Hey! Check out #blobieio! I got a new skin! " + Utils.StorePageURL);

        MNP.HidePreloader();
    }

    public void shareScreenShotFacebookFromShop()
    {
        PlayerPrefs.SetInt("ShareFacebookAchievement", 1);
        PlayerPrefs.SetInt("Share on Facebook", 1);

        if (PlayerPrefs.GetInt("ShareFacebookAchievement") == 1 && shareFacebookSkin.GetComponent<SkinController>().isLocked)
        {
            shareFacebookSkin.GetComponent<SkinController>().isLocked = false;
            skinImage.texture = shareFacebookSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            StartCoroutine(waitForopen(shareFacebookSkin));
        }

        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_facebook_SkinShare");

        MNP.ShowPreloader("Please Wait", "Loading...");

        UM_ShareUtility.FacebookShare("Hey! Check out #blobieio! I got a new skin! " + Utils.StorePageURL);

        MNP.HidePreloader();

    }

    /// <summary>
    /// The pref is saved before the page opens, and the unlock screen appears only while the skin
    /// is still locked.
    /// </summary>
    public void likeFacebook()
    {
        GameAnalyticsSDK.GameAnalytics.NewDesignEvent("UI_Button_facebook_like");

        PlayerPrefs.SetInt("Facebook Liked", 1);
        if (PlayerPrefs.GetInt("Facebook Liked") == 1 && facebookLikeSkin.GetComponent<SkinController>().isLocked)
        {
            skinImage.texture = facebookLikeSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            facebookLikeSkin.GetComponent<SkinController>().isLocked = false;
            StartCoroutine(waitForopen(facebookLikeSkin));
        }

        Application.OpenURL(Utils.facebookUrl);
    }

    /// <summary>
    /// Unlocking here also requires that a round has started, which means startedFirst is false.
    /// </summary>
    public void postTwitter()
    {
        PlayerPrefs.SetInt("Share on Twitter", 1);
        PlayerPrefs.SetInt("ShareTwitterAchievement", 1);

        if (PlayerPrefs.GetInt("ShareTwitterAchievement") == 1 && shareTwitterSkin.GetComponent<SkinController>().isLocked && !startedFirst)
        {
            shareTwitterSkin.GetComponent<SkinController>().isLocked = false;
            skinImage.texture = shareTwitterSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture;
            StartCoroutine(waitForopen(shareTwitterSkin));
        }

        Application.OpenURL(Utils.twitterUrl);
    }

    /// <summary>
    /// Saves "Tutorial Seen" before routing, so mode 2's startGame call takes the round path.
    /// </summary>
    public void CloseTutorial()
    {
        StopCoroutine("AnimationRoutine");

        PlayerPrefs.SetInt("Tutorial Seen", 1);
        tutorialScreen.SetActive(false);

        if (tutorialMode == 0)//from entry
        {
            entryScreen.SetActive(true);
        }
        else if (tutorialMode == 1)//from dead
        {
            deadScreen.SetActive(true);
        }
        else//from startgame
        {
            startGame(player);
        }
    }

    /// <summary>
    /// 0 shows the first share button and any other value the second. getLikeButtons reads it on
    /// Start and on each death.
    /// </summary>
    public void setButtonPref(int buttonNo)
    {
        PlayerPrefs.SetInt("buttonPref",buttonNo);
    }

    private void getLikeButtons()
    {
        if (PlayerPrefs.GetInt("buttonPref") == 0)
        {
            facebookButton.SetActive(true);
            twitterButton.SetActive(false);
        }
        else
        {
            facebookButton.SetActive(false);
            twitterButton.SetActive(true);
        }
    }
}
