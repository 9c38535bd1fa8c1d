/*
 * Builds the whole scene inside Engine.LoadScene's callback, so every object exists before the
 * first Frame runs Awake and Start on the active ones. Build first makes the managers, the player,
 * the camera and the tutorial objects and stores them in GameManager's fields. It then creates the
 * screens under Canvas and fills each with labels, fields and buttons. Each button's click actions
 * mix GameManager calls with showing or hiding screens. Make creates each named object under a
 * parent with a chosen active flag, and the other helpers build on it to add components.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityStandardAssets._2D;

// The game's scene as Unity would load it: its objects and components, GameManager's inspector fields and the
// buttons' OnClick lists. The screens are the children of Canvas, the last one on top.
public static class Scene
{
    /// <summary>
    /// Replaced on each Load; Program reads its active children as the screens.
    /// </summary>
    public static GameObject Canvas;

    /// <summary>
    /// LoadScene destroys every existing object before calling Build, so the returned manager and
    /// Canvas belong to the fresh scene and have already been through one Frame.
    /// </summary>
    public static GameManager Load()
    {
        GameManager manager = null;
        Engine.LoadScene(() => manager = Build());
        return manager;
    }

    static GameManager Build()
    {
        GameObject managers = new GameObject("Managers");
        GameManager gm = managers.AddComponent<GameManager>();
        // The prefabs must be set before the first Frame, because PoolManager.Awake makes one pool
        // per prefab name, and Spawn looks pools up by these names. Each prefab is an inactive
        // root, so it never runs Awake or Update itself.
        managers.AddComponent<PoolManager>().prefabs = new[] { Blob("Pudges"), Piece<Piece>("Pieces"), Piece<BigPiece>("BigPieces"), Piece<Piece>("NaturalPieces"), Piece<Piece>("BoostPieces") };
        managers.AddComponent<AIManager>();

        gm.pudges = new List<GameObject>();
        gm.pNames = new List<string>();
        gm.player = Blob("Player");
        // Child 0 is Skin and child 1 is Hook because Blob creates them in that order;
        // SkinController.equip reads the Body and Face renderers under playerSkin.
        gm.playerSkin = gm.player.transform.GetChild(0).gameObject;
        gm.hookSkin = gm.player.transform.GetChild(1).gameObject;
        gm.skinColors = new List<Color> { new Color(1, 0.6f, 0.2f), new Color(0.6f, 0.3f, 1), new Color(0.2f, 0.8f, 0.6f) };
        gm.tips = new[] { "Collect blobies to grow your hook!", "Use your boost to run away!", "Hook the leader to take the crown!" };

        gm.Cameraobject = new GameObject("Main Camera");
        gm.Cameraobject.AddComponent<Camera>();
        gm.Cameraobject.AddComponent<tk2dCamera>();
        gm.Cameraobject.AddComponent<Follow2DCamera>();

        // TutorialObjects starts inactive, which keeps the animation and the particle under it
        // from updating until a Tutorial button activates it.
        gm.tutorialObjects = Make("TutorialObjects", null, false);
        gm.tutorial = Make("TutorialAnimation", gm.tutorialObjects);
        // GetCurrent returns the one shared track, so this EndTime stays on the same track whose
        // time SkeletonAnimation.Update advances each frame.
        gm.tutorial.AddComponent<SkeletonAnimation>().state.GetCurrent(0).EndTime = 6;
        gm.tutorial.AddComponent<MeshRenderer>();
        gm.tutorialParticle = Make<ParticleSystem>("TutorialParticle", gm.tutorialObjects);

        // Only EntryScreen starts active, so the first Show prints it alone. Creation order is
        // child order: when Shop and SkinUnlockedScreen are both open, SkinUnlockedScreen comes
        // later, and Find prefers its buttons.
        Canvas = new GameObject("Canvas");
        GameObject game = gm.gameScreen = Make("GameScreen", Canvas, false);
        GameObject entry = gm.entryScreen = Make("EntryScreen", Canvas);
        GameObject dead = gm.deadScreen = Make("DeadScreen", Canvas, false);
        GameObject screenshot = gm.screenShotScreen = Make("ScreenshotScreen", Canvas, false);
        GameObject rate = gm.ratePanel = Make("RatePanel", Canvas, false);
        GameObject tutorial = gm.tutorialScreen = Make("TutorialScreen", Canvas, false);
        GameObject shop = Make("Shop", Canvas, false);
        GameObject unlocked = gm.skinUnlockedScreen = Make("SkinUnlockedScreen", Canvas, false);

        gm.joyStick = Make<CnControls.SimpleJoystick>("Joystick", game);
        Make("Background", gm.joyStick.gameObject);
        // Knob is made with no parent before its Transform is replaced by a RectTransform, so no
        // parent's child list keeps the discarded Transform; the RectTransform is then parented
        // under the joystick.
        Make("Knob", null).AddComponent<RectTransform>().SetParent(gm.joyStick.transform);
        gm.boostButtone = Make<CnControls.SimpleButton>("Boost", game);
        gm.playerScoreNumber = Label("Score", game);
        gm.playerScore = Label("Rank", game);
        gm.playerKillCount = Label("Kills", game);
        gm.scoreBoard = Make("ScoreBoard", game, false);
        // Five Row labels, each with a Points label as child 0, which Show prints after the row's
        // own text.
        for (int i = 0; i < 5; i++)
        {
            Label("Points", Label("Row", gm.scoreBoard));
        }

        // EntryScreen and DeadScreen each get a field named Name; the type command fills the one
        // on the topmost open screen.
        gm.inputField = Make<InputField>("Name", entry).gameObject;
        Button("Play", entry, () => gm.startGame(gm.player));
        // Listeners run in the order given: getTutorialScene runs with 0 here, and with 1 on
        // DeadScreen, before the screen and the tutorial objects are activated.
        Button("Tutorial", entry, () => gm.getTutorialScene(0), () => tutorial.SetActive(true), () => gm.tutorialObjects.SetActive(true));
        Button("Leaderboard", entry, gm.getLeaderboard);
        Button("Shop", entry, () => shop.SetActive(true));

        gm.deadInputField = Make<InputField>("Name", dead).gameObject;
        gm.tipText = Label("Tip", dead).GetComponent<Text>();
        gm.lastKill = Label("LastKill", dead);
        gm.bestKill = Label("BestKill", dead);
        gm.lastPlayerScore = Label("LastScore", dead);
        gm.bestPlayerScore = Label("BestScore", dead);
        // Both play buttons start a game with the player and then hide DeadScreen.
        gm.bigPlayButton = Button("BigPlay", dead, () => gm.startGame(gm.player), () => dead.SetActive(false));
        gm.littlePlayButton = Button("LittlePlay", dead, () => gm.startGame(gm.player), () => dead.SetActive(false));
        gm.startBiggerButton = Button("StartBigger", dead, gm.ShowIncentivizedAd, () => dead.SetActive(false));
        Button("Tutorial", dead, () => gm.getTutorialScene(1), () => tutorial.SetActive(true), () => gm.tutorialObjects.SetActive(true));
        Button("Leaderboard", dead, gm.getLeaderboard);
        gm.rateButton = Button("Rate", dead, gm.rateApp).gameObject;
        // The Rate button starts hidden, so Show and tap ignore it until it is activated.
        gm.rateButton.SetActive(false);
        Button("Shop", dead, () => shop.SetActive(true));
        gm.facebookButton = Button("Facebook", dead, gm.likeFacebook).gameObject;
        gm.twitterButton = Button("Twitter", dead, gm.postTwitter).gameObject;

        gm.screenshotImage = Make<RawImage>("Screenshot", screenshot);
        Button("Facebook", screenshot, gm.shareScreenShotFacebook);
        Button("Twitter", screenshot, gm.shareScreenShotTwitter);
        // Continue closes the screenshot screen and opens DeadScreen again.
        Button("Continue", screenshot, () => screenshot.SetActive(false), () => dead.SetActive(true));

        Label("Question", rate).GetComponent<Text>().text = "Enjoying blobie.io? Rate us!";
        Button("Rate", rate, gm.rateApp, () => rate.SetActive(false), () => dead.SetActive(true));
        // Either answer closes the panel and reopens DeadScreen; only Rate calls rateApp.
        Button("No", rate, gm.setRateButtonPressed, () => rate.SetActive(false), () => dead.SetActive(true));

        Label("Title", tutorial).GetComponent<Text>().text = "How to play";
        Button("Close", tutorial, gm.CloseTutorial, () => gm.tutorialObjects.SetActive(false));
        Label("Text", tutorial);

        // Skins are created in this order, so their sibling indexes run from 0 for Default to 7
        // for ShareTwitter, and equip saves that index.
        gm.skinsHead = Make("Skins", shop);
        Skin(gm.skinsHead, "Default").isDefault = true;
        gm.thousandPointSkin = Skin(gm.skinsHead, "ThousandPoints").gameObject;
        gm.fiftyKillSkin = Skin(gm.skinsHead, "FiftyKills").gameObject;
        gm.facebookLikeSkin = Skin(gm.skinsHead, "FacebookLike").gameObject;
        gm.hundredKillSkin = Skin(gm.skinsHead, "HundredKills").gameObject;
        gm.firstPlaceAchievement = Skin(gm.skinsHead, "FirstPlace").gameObject;
        gm.shareFacebookSkin = Skin(gm.skinsHead, "ShareFacebook").gameObject;
        gm.shareTwitterSkin = Skin(gm.skinsHead, "ShareTwitter").gameObject;
        Button("Facebook", shop, gm.shareScreenShotFacebookFromShop);
        Button("Twitter", shop, gm.shareScreenShotTwitterFromShop);
        Button("Close", shop, () => shop.SetActive(false));

        gm.skinImage = Make<RawImage>("Skin", unlocked);
        Button("Facebook", unlocked, gm.shareSkinShotFacebook);
        Button("Twitter", unlocked, gm.shareSkinShotTwitter);
        Button("Close", unlocked, () => unlocked.SetActive(false));

        return gm;
    }

    // The Player and the pudge prefab: Pudge and Hook; child 0 the skin (renderers 0 and 1, the crown 2), child 1 the hook.
    static GameObject Blob(string name)
    {
        // Inactive from the start, so neither the Player nor a prefab runs anything until
        // activated; pooled copies keep this flag until Spawn activates them.
        GameObject blob = Make(name, null, false);
        Pudge pudge = blob.AddComponent<Pudge>();
        pudge.hook = blob.AddComponent<Hook>();
        pudge.hook.hookSize = new Vector2(4, 4);
        pudge.pudgeSkin = Make("Skin", blob);
        Make<SpriteRenderer>("Body", pudge.pudgeSkin);
        Make<SpriteRenderer>("Face", pudge.pudgeSkin);
        Make<SpriteRenderer>("Crown", pudge.pudgeSkin, false);
        pudge.hookSkin = Make<SpriteRenderer>("Hook", blob).gameObject;
        return blob;
    }

    static GameObject Piece<T>(string name) where T : MonoBehaviour, new()
    {
        GameObject piece = Make(name, null, false);
        piece.AddComponent<T>();
        piece.AddComponent<Rigidbody2D>();
        Make<SpriteRenderer>("Sprite", piece);
        return piece;
    }

    static SkinController Skin(GameObject skinsHead, string name)
    {
        SkinController skin = Make<SkinController>(name, skinsHead);
        skin.skinSprite = new Sprite { texture = new Texture2D(64, 64) };
        skin.skinSprite1 = new Sprite { texture = new Texture2D(64, 64) };
        skin.skinSpriteHook = new Sprite { texture = new Texture2D(64, 64) };
        skin.isLocked = name != "Default";
        // Lock must be child 0, because enableSkins and Show both read child 0. It starts active
        // exactly for locked skins, which means every skin except Default.
        Make("Lock", skin.gameObject, skin.isLocked);
        Make<Image>("Preview", skin.gameObject).sprite = skin.skinSprite;
        return skin;
    }

    static GameObject Make(string name, GameObject parent, bool active = true)
    {
        GameObject made = new GameObject(name);
        // A null parent leaves the object at the root. The flag set next is the object's own, so
        // an active child still stays hidden under an inactive parent.
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    static T Make<T>(string name, GameObject parent, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    static GameObject Label(string name, GameObject parent)
    {
        return Make<Text>(name, parent).gameObject;
    }

    static Button Button(string name, GameObject parent, params UnityAction[] onClick)
    {
        Button button = Make<Button>(name, parent);
        // Listeners are added in argument order, and onClick.Invoke calls them in that order.
        foreach (UnityAction call in onClick)
        {
            button.onClick.AddListener(call);
        }
        return button;
    }
}
