using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// What the game does, run through the scene as the start loads it: taps on its buttons, frames, and the play's own stand-ins.
public class GameTests
{
    readonly StringWriter printed = new StringWriter();
    /// <summary>
    /// Replaced on each Launch, so a test that launches twice checks the second scene's manager.
    /// </summary>
    GameManager gm;

    public GameTests()
    {
        // Cleared first so that keys such as Played, Tutorial Seen or Session Number left by
        // another test don't change which screen opens.
        PlayerPrefs.DeleteAll();
        Console.SetOut(printed);
    }

    void Launch()
    {
        // PlayerPrefs values set after this call are not seen by the current scene; tests that
        // change them launch again.
        gm = Scene.Load();
    }

    /// <summary>
    /// Walks the slash-separated path one level at a time from the canvas, taking the first direct
    /// child with each name: "DeadScreen/Name" finds DeadScreen among the canvas's children, then
    /// Name among DeadScreen's. First throws when a level has no such child, so a wrong path fails
    /// the test with an exception instead of returning null.
    /// </summary>
    static GameObject Find(string path)
    {
        GameObject found = Scene.Canvas;
        foreach (string name in path.Split('/'))
        {
            found = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).First(child => child.name == name);
        }
        return found;
    }

    /// <summary>
    /// Counts only active objects named after the pool plus "(Clone)", the suffix an instantiated
    /// copy gets; inactive copies are left out.
    /// </summary>
    static int Spawned(string pool) => Engine.objects.Count(o => o.activeSelf && o.name == pool + "(Clone)");

    /// <summary>
    /// Both this helper and Worn depend on the blob's child order: the crown is the third child of
    /// the first child, and the worn skin is the renderer on that first child's first child.
    /// </summary>
    static GameObject Crown(GameObject blob) => blob.transform.GetChild(0).GetChild(2).gameObject;

    static Sprite Worn(GameObject blob) => blob.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>().sprite;

    static string Text(string path) => Find(path).GetComponent<Text>().text;

    /// <summary>
    /// Fails with the path in the message when the button or any parent is inactive. After the
    /// listeners run, one frame is stepped so that work done on the next frame is in place before
    /// the next assertion.
    /// </summary>
    static void Tap(string path)
    {
        GameObject button = Find(path);
        Assert.True(button.activeInHierarchy, path + " is not open");
        button.GetComponent<Button>().onClick.Invoke();
        Engine.Frame();
    }

    // A launch after the tutorial was seen, and a game started from the entry screen.
    void Play()
    {
        // Without this key, the first Play tap opens the tutorial instead of starting the game, as
        // the first-play test shows.
        PlayerPrefs.SetInt("Tutorial Seen", 1);
        Launch();
        Tap("EntryScreen/Play");
    }

    /// <summary>
    /// The round runs for the given seconds before the player is deactivated. The 3 seconds after
    /// that pass the two seconds the dead screen is expected to take. The round length matters: 25
    /// seconds leads to the rate panel and an interstitial, 5 seconds to neither.
    /// </summary>
    void Die(int score, float seconds = 1)
    {
        gm.player.GetComponent<Pudge>().score = score;
        Engine.Wait(seconds);
        gm.player.SetActive(false);
        Engine.Wait(3);
    }

    [Fact]
    public void FirstLaunchOpensTheEntryScreenWithTheWorldSpawned()
    {
        // Both are read at launch: Best Kill shows on the dead screen, and skin number 2 selects
        // child index 2 of skinsHead as the player's worn sprite.
        PlayerPrefs.SetInt("Best Kill", 7);
        PlayerPrefs.SetInt("EquippedSkinNumber", 2);
        Launch();

        Assert.True(gm.entryScreen.activeSelf);
        Assert.False(gm.deadScreen.activeSelf);
        Assert.Equal(40, gm.pudges.Count(p => p.activeSelf && p.GetComponent<Pudge>() != null));
        // Every AI pudge name must be a line of the nickNames resource copied next to the test
        // binaries.
        string[] nickNames = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "nickNames.txt"));
        Assert.All(gm.pudges, p => Assert.Contains(p.name, nickNames));
        // AIManager's list holds one entry more than the 40 AI pudges counted above.
        Assert.Equal(41, AIManager.Instance.pudges.Count);
        Assert.Equal(10, Spawned("BoostPieces"));
        Assert.Equal(100, Spawned("NaturalPieces"));
        Assert.Same(gm.skinsHead.transform.GetChild(2).GetComponent<SkinController>().skinSprite, Worn(gm.player));
        Assert.True(gm.isSkinEquipped);
        // The first launch from cleared PlayerPrefs counts as session 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Session Number"));
        Assert.Equal("7", Text("DeadScreen/BestKill"));
    }

    [Fact]
    public void LaunchAfterAPlayedGameOpensTheDeadScreenWithBigPlayOnly()
    {
        // Played alone, with Tutorial Seen unset, is enough for the dead screen to open first.
        PlayerPrefs.SetInt("Played", 1);
        Launch();

        Assert.True(gm.deadScreen.activeSelf);
        Assert.False(gm.entryScreen.activeSelf);
        Assert.True(gm.bigPlayButton.gameObject.activeSelf);
        Assert.False(gm.littlePlayButton.gameObject.activeSelf || gm.startBiggerButton.gameObject.activeSelf);
    }

    [Fact]
    public void FirstPlayShowsTheTutorialWhoseCloseStartsTheGame()
    {
        Launch();
        Find("EntryScreen/Name").GetComponent<InputField>().text = "Ann";
        Tap("EntryScreen/Play");

        Assert.True(gm.tutorialScreen.activeSelf);
        Assert.Equal(2, gm.tutorialMode);
        // The player stays inactive until the tutorial is closed.
        Assert.False(gm.player.activeSelf);

        Tap("TutorialScreen/Close");

        Assert.True(gm.gameScreen.activeSelf && gm.scoreBoard.activeSelf && gm.player.activeSelf);
        Assert.False(gm.tutorialScreen.activeSelf || gm.entryScreen.activeSelf);
        Assert.Equal("Ann", gm.player.name);
        Assert.Equal("Ann", PlayerPrefs.GetString("Player Name"));
        // When the game starts, every AI pudge is at least 15 units from the player.
        Assert.All(gm.pudges, p => Assert.True(Vector2.Distance(p.transform.position, gm.player.transform.position) >= 15));
    }

    [Fact]
    public void ALongRoundOfTheThirdSessionOpensTheRatePanelAndAnInterstitial()
    {
        // Since the first launch gives session 1, the launch inside Play raises this 2 to the
        // third session the test name refers to.
        PlayerPrefs.SetInt("Session Number", 2);
        Play();
        // The short-round test differs only by its 5 seconds, so the round length decides both the
        // panel and the interstitial.
        Die(200, 25);

        Assert.True(gm.ratePanel.activeSelf);
        Assert.False(gm.deadScreen.activeSelf || gm.screenShotScreen.activeSelf);
        Assert.Contains("[ads] interstitial", printed.ToString());
    }

    [Fact]
    public void AShortRoundOpensNoRatePanelNorInterstitial()
    {
        PlayerPrefs.SetInt("Session Number", 2);
        Play();
        Die(200, 5);

        Assert.False(gm.ratePanel.activeSelf);
        Assert.True(gm.screenShotScreen.activeSelf);
        Assert.Same(CaptureScreenshot.instance.ScreenshotWithLogoTexture, gm.screenshotImage.texture);
        Assert.DoesNotContain("[ads] interstitial", printed.ToString());
    }

    [Fact]
    public void TutorialTextFollowsTheAnimationAndCloseGoesBack()
    {
        Launch();
        Tap("EntryScreen/Tutorial");
        Assert.Equal("Collect blobies to grow your hook!", Text("TutorialScreen/Text"));
        Engine.Wait(3);
        Assert.Equal("Don't get hit by other hooks!", Text("TutorialScreen/Text"));
        Engine.Wait(2);
        Assert.Equal("Use your boost to run away!", Text("TutorialScreen/Text"));
        Assert.True(gm.tutorialParticle.enableEmission);
        Tap("TutorialScreen/Close");
        Assert.True(gm.entryScreen.activeSelf);
        Assert.False(gm.tutorialScreen.activeSelf || gm.tutorialObjects.activeSelf);

        // Opened from the dead screen, the tutorial's Close returns to the dead screen instead of
        // the entry screen.
        PlayerPrefs.SetInt("Played", 1);
        Launch();
        Tap("DeadScreen/Tutorial");
        Assert.False(gm.deadScreen.activeSelf);
        Tap("TutorialScreen/Close");
        Assert.True(gm.deadScreen.activeSelf);
    }

    [Fact]
    public void ScoreboardShowsTheTopFiveThePlayerInYellowAndTheCrownOnTheLeader()
    {
        Play();
        // AI0 to AI5 score 10 to 60 and the player 45, so the player ranks third, between 50 and
        // 40. Rows read "rank. name", each with its score in the row's first child.
        for (int i = 0; i < 6; i++)
        {
            gm.pudges[i].GetComponent<Pudge>().SetName("AI" + i);
            gm.pudges[i].GetComponent<Pudge>().score = 10 * (i + 1);
        }
        gm.player.GetComponent<Pudge>().SetName("Ann");
        gm.player.GetComponent<Pudge>().score = 45;
        gm.killCount = 2;
        Engine.Frame();

        Text[] rows = Enumerable.Range(0, 5).Select(i => gm.scoreBoard.transform.GetChild(i).GetComponent<Text>()).ToArray();
        Assert.Equal(new[] { "1. AI5", "2. AI4", "3. Ann", "4. AI3", "5. AI2" }, rows.Select(row => row.text));
        Assert.Equal("60", rows[0].transform.GetChild(0).GetComponent<Text>().text);
        Assert.Equal(new Color(1, 246f / 255, 0), rows[2].color);
        Assert.Equal(Color.white, rows[1].color);
        Assert.True(Crown(gm.pudges[5]).activeSelf);
        Assert.False(Crown(gm.pudges[4]).activeSelf || Crown(gm.player).activeSelf);
        Assert.Equal(new[] { "45", "3", "2" }, new[] { Text("GameScreen/Score"), Text("GameScreen/Rank"), Text("GameScreen/Kills") });

        // At 100 the player leads, and after one frame the crown moves from AI5 to the player.
        gm.player.GetComponent<Pudge>().score = 100;
        Engine.Frame();
        Assert.True(Crown(gm.player).activeSelf);
        Assert.False(Crown(gm.pudges[5]).activeSelf);
    }

    [Fact]
    public void DeathOpensTheDeadScreenAfterTwoSecondsWithTheRoundKept()
    {
        Play();
        for (int i = 0; i < 5; i++)
        {
            gm.pudges[i].GetComponent<Pudge>().score = 1000;
        }
        gm.killCount = 3;
        gm.player.GetComponent<Pudge>().score = 120;
        Engine.Wait(1);
        gm.player.SetActive(false);
        // Death happens here; the screen is still closed 1.5 seconds later and open by 2.5.
        Engine.Wait(1.5f);
        Assert.False(gm.deadScreen.activeSelf);
        Engine.Wait(1);

        Assert.True(gm.deadScreen.activeSelf);
        Assert.False(gm.gameScreen.activeSelf || gm.screenShotScreen.activeSelf);
        Assert.Contains(gm.tipText.text, gm.tips);
        // Best values equal the last ones because PlayerPrefs were cleared before this test.
        Assert.Equal(new[] { "3", "3", "120", "120" }, new[] { Text("DeadScreen/LastKill"), Text("DeadScreen/BestKill"), Text("DeadScreen/LastScore"), Text("DeadScreen/BestScore") });
        Assert.Equal(3, PlayerPrefs.GetInt("Total Kill Count"));
        Assert.Contains("[leaderboard] best kill 3", printed.ToString());
        Assert.Contains("[leaderboard] high score 120", printed.ToString());
        Assert.True(gm.facebookButton.activeSelf && gm.startBiggerButton.gameObject.activeSelf && gm.littlePlayButton.gameObject.activeSelf);
        Assert.False(gm.bigPlayButton.gameObject.activeSelf);
        Assert.Equal(0.74f, Camera.main.GetComponent<tk2dCamera>().ZoomFactor);
    }

    [Fact]
    public void WhileDeadTheCameraMovesOnToTheNextPudgeEveryFiveSeconds()
    {
        Play();
        Die(0);
        var follow = gm.Cameraobject.GetComponent<UnityStandardAssets._2D.Follow2DCamera>();
        Assert.Same(gm.player.transform, follow.target);
        int watched = gm.i;

        // Die already waited 3 seconds after the death, so 3 more make about 6, past the
        // five-second step in the test name.
        Engine.Wait(3);
        Assert.Same(gm.pudges[watched + 1].transform, follow.target);
        Assert.Equal(follow.target.position.x, gm.Cameraobject.transform.position.x);
    }

    [Fact]
    public void StartBiggerPlaysTheRewardedAdAndStartsWithTheAdFlags()
    {
        Play();
        Die(150);
        // Continue leads to the dead screen; after a 150-point round, StartBiggerReady is already
        // saved as 1.
        Tap("ScreenshotScreen/Continue");
        Assert.Equal(1, PlayerPrefs.GetInt("StartBiggerReady"));
        Find("DeadScreen/Name").GetComponent<InputField>().text = "Bob";
        // The ad is shown, the ready flag is cleared both in PlayerPrefs and on the manager, and a
        // new round starts with the typed name.
        Tap("DeadScreen/StartBigger");

        Assert.Contains("[ads] rewarded ad BiggerBase", printed.ToString());
        Assert.Equal(0, PlayerPrefs.GetInt("StartBiggerReady"));
        Assert.False(gm.startBiggerReady || gm.deadScreen.activeSelf);
        Assert.True(gm.isAdvWatched && gm.advUsed && gm.player.activeSelf);
        Assert.Equal("Bob", gm.player.name);

        // After a round started through the ad, the offer does not return even at 150 points until
        // resetAdv clears both flags.
        Die(150);
        Assert.False(gm.startBiggerButton.gameObject.activeSelf);
        Assert.True(gm.bigPlayButton.gameObject.activeSelf);
        gm.resetAdv();
        Assert.False(gm.isAdvWatched || gm.advUsed);
    }

    [Fact]
    public void UnderAHundredPointsOnlyAnUnusedEarlierOfferStays()
    {
        Play();
        Die(99);
        Assert.False(gm.startBiggerButton.gameObject.activeSelf);

        PlayerPrefs.SetInt("StartBiggerReady", 1);
        // The relaunch opens the dead screen, where Tap requires BigPlay to be active, so the
        // earlier round must have saved Played.
        Launch();
        Tap("DeadScreen/BigPlay");
        Die(99);
        Assert.True(gm.startBiggerButton.gameObject.activeSelf);
    }

    [Fact]
    public void AHookedPudgeBreaksIntoPiecesByTheHookSize()
    {
        Launch();
        Pudge victim = gm.pudges[0].GetComponent<Pudge>();
        victim.teamColor = gm.colorList[3];
        victim.GetComponent<Hook>().hookSize = new Vector2(10, 10);

        // A 10 by 10 hook on the victim gives 15 active pieces and a big piece worth 120, all
        // tinted with the victim's colour. pudgesDivided then adds 6 more pieces.
        GameObject bigPiece = gm.divideIntoPieces(victim.gameObject, gm.player);
        Assert.Equal(15, Spawned("Pieces"));
        Assert.Equal(120, bigPiece.GetComponent<BigPiece>().pieceScore);
        Assert.Equal(victim.teamColor, bigPiece.GetComponentInChildren<SpriteRenderer>().color);
        Assert.All(Engine.objects.Where(o => o.name == "Pieces(Clone)"), piece =>
        {
            Assert.True(piece.GetComponent<Piece>().fromExplosion);
            Assert.Equal(victim.teamColor, piece.transform.GetChild(0).GetComponent<SpriteRenderer>().color);
        });

        gm.pudgesDivided(victim.gameObject, gm.player);
        Assert.Equal(21, Spawned("Pieces"));
    }

    [Fact]
    public void AIPudgesGetARewardSkinWithItsColourOrAColourOfTheList()
    {
        Launch();
        Assert.Equal(12, gm.noOfPudgesWithSkin); // 30 in a hundred of the 40 AI pudges
        Pudge pudge = gm.pudges[0].GetComponent<Pudge>();
        gm.getRandomSkin(pudge);

        // The test maps the team colour back to a skin by its skinColors index plus one, so colour
        // 0 pairs with skinsHead child 1.
        int skin = gm.skinColors.IndexOf(pudge.teamColor) + 1;
        Assert.InRange(skin, 1, 3);
        Assert.True(pudge.isSkinEquipped);
        SkinController controller = gm.skinsHead.transform.GetChild(skin).GetComponent<SkinController>();
        Assert.Same(controller.skinSprite, Worn(pudge.gameObject));
        Assert.Same(controller.skinSpriteHook, pudge.hookSkin.GetComponent<SpriteRenderer>().sprite);
        Assert.Null(Worn(gm.pudges[1]));
        Assert.Contains(gm.getRandomColor(), gm.colorList);
    }

    [Fact]
    public void SharingTheScreenshotUnlocksItsSkinWhichOpensAfterASecondAndIsEquipped()
    {
        Play();
        Die(50);
        // The share posts the store URL with the screenshot image, and the unlock screen is
        // expected between 0.5 and 1.1 seconds later.
        Tap("ScreenshotScreen/Facebook");
        Assert.Contains("[share] Facebook: Hey! Check out #blobieio! Can you beat my score? " + Utils.StorePageURL + " + image", printed.ToString());
        Engine.Wait(0.5f);
        Assert.False(gm.skinUnlockedScreen.activeSelf);
        Engine.Wait(0.6f);

        SkinController skin = gm.shareFacebookSkin.GetComponent<SkinController>();
        Assert.True(gm.skinUnlockedScreen.activeSelf);
        Assert.True(skin.isEquipped && !skin.isLocked && !skin.transform.GetChild(0).gameObject.activeSelf);
        Assert.Same(skin.skinSprite, Worn(gm.player));
        Assert.Same(skin.transform.GetChild(1).GetComponent<Image>().sprite.texture, gm.skinImage.texture);
        Tap("SkinUnlockedScreen/Twitter");
        Assert.Contains("[share] Twitter: Hey! Check out #blobieio! Here is my new skin! " + Utils.StorePageURL + " + image", printed.ToString());

        // The unlock and the equipped skin survive a new Scene.Load, since PlayerPrefs is only
        // cleared in the constructor.
        Launch();
        Assert.False(gm.shareFacebookSkin.GetComponent<SkinController>().isLocked);
        Assert.Same(gm.shareFacebookSkin.GetComponent<SkinController>().skinSprite, Worn(gm.player));
    }

    [Fact]
    public void LikeAndShopShareUnlockTheirSkinsOnce()
    {
        PlayerPrefs.SetInt("Played", 1);
        Launch();
        Tap("DeadScreen/Facebook");
        Assert.Contains("[device] open " + Utils.facebookUrl, printed.ToString());
        Engine.Wait(1.1f);
        Assert.True(gm.skinUnlockedScreen.activeSelf);
        Assert.True(gm.facebookLikeSkin.GetComponent<SkinController>().isEquipped);
        Tap("SkinUnlockedScreen/Close");
        Tap("DeadScreen/Facebook");
        Engine.Wait(1.1f);
        Assert.False(gm.skinUnlockedScreen.activeSelf);

        Tap("DeadScreen/Shop");
        // The shop's Twitter share unlocks its own skin, and equipping that skin unequips the like
        // skin.
        Tap("Shop/Twitter");
        Assert.Contains("[share] Twitter: Hey! Check out #blobieio! I got a new skin!", printed.ToString());
        Engine.Wait(1.1f);
        Assert.True(gm.skinUnlockedScreen.activeSelf);
        Assert.True(gm.shareTwitterSkin.GetComponent<SkinController>().isEquipped);
        Assert.False(gm.facebookLikeSkin.GetComponent<SkinController>().isEquipped);
    }

    [Fact]
    public void TheTwitterButtonChosenBySetButtonPrefRewardsOnlyAfterAGame()
    {
        PlayerPrefs.SetInt("Played", 1);
        PlayerPrefs.SetInt("Tutorial Seen", 1);
        Launch();
        Assert.True(gm.facebookButton.activeSelf);
        Assert.False(gm.twitterButton.activeSelf);
        // The pref takes effect only at the next launch, where the Twitter button replaces the
        // Facebook one.
        gm.setButtonPref(1);
        Launch();
        Assert.True(gm.twitterButton.activeSelf);
        Assert.False(gm.facebookButton.activeSelf);

        // From a launch where no game was played, the tap opens the page but unlocks nothing.
        // After Play and Die the same tap unlocks the skin.
        Tap("DeadScreen/Twitter");
        Assert.Contains("[device] open " + Utils.twitterUrl, printed.ToString());
        Engine.Wait(1.1f);
        Assert.False(gm.skinUnlockedScreen.activeSelf);

        PlayerPrefs.DeleteAll();
        // DeleteAll dropped the button pref as well, so it is set again before the round.
        gm.setButtonPref(1);
        Play();
        Die(0);
        Tap("DeadScreen/Twitter");
        Engine.Wait(1.1f);
        Assert.True(gm.skinUnlockedScreen.activeSelf);
    }

    [Fact]
    public void FiftyKillsUnlockTheirSkin()
    {
        Launch();
        // With Best Kill unset the skin stays locked. At 50 it unlocks at once and shows its image
        // on the unlock screen, which opens with the skin equipped about a second later.
        gm.setKillAchievements();
        Assert.True(gm.fiftyKillSkin.GetComponent<SkinController>().isLocked);

        PlayerPrefs.SetInt("Best Kill", 50);
        gm.setKillAchievements();
        Assert.False(gm.fiftyKillSkin.GetComponent<SkinController>().isLocked);
        Assert.Same(gm.fiftyKillSkin.transform.GetChild(1).GetComponent<Image>().sprite.texture, gm.skinImage.texture);
        Engine.Wait(1.1f);
        Assert.True(gm.skinUnlockedScreen.activeSelf && gm.fiftyKillSkin.GetComponent<SkinController>().isEquipped);
    }

    [Fact]
    public void RatePanelNoLeavesTheRateButtonWhichRates()
    {
        PlayerPrefs.SetInt("Session Number", 2);
        Play();
        Die(200, 25);
        // No closes the panel and saves RateNoPressed. The next long round then shows no panel,
        // and the dead screen's Rate button saves Rated and opens the rate URL.
        Tap("RatePanel/No");
        Assert.True(gm.deadScreen.activeSelf);
        Assert.False(gm.ratePanel.activeSelf || gm.ratePanelShowed);
        Assert.Equal(1, PlayerPrefs.GetInt("RateNoPressed"));

        Tap("DeadScreen/LittlePlay");
        Die(200, 25);
        Assert.False(gm.ratePanel.activeSelf);
        Tap("ScreenshotScreen/Continue");
        Tap("DeadScreen/Rate");
        Assert.Equal(1, PlayerPrefs.GetInt("Rated"));
        Assert.Contains("[device] open " + Utils.StorePageURLRate, printed.ToString());
    }

    [Fact]
    public void LeaderboardOpensFromTheMenu()
    {
        Launch();
        Tap("EntryScreen/Leaderboard");
        Assert.Contains("[leaderboard] shown", printed.ToString());
    }

    [Fact]
    public void AfterSetStartedFirstADeathOpensNoDeadScreen()
    {
        Play();
        // After this call, a death leaves the game screen open and no dead screen appears.
        gm.setStartedFirst();
        Die(0);
        Assert.False(gm.deadScreen.activeSelf);
        Assert.True(gm.gameScreen.activeSelf);
    }
}
