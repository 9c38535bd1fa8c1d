using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs, run through the scene as the start loads it: taps on its buttons, frames, and the play's own stand-ins.
public class GameTests
{
    readonly StringWriter printed = new StringWriter();
    GameManager gm;

    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(printed);
    }

    void Launch()
    {
        gm = Scene.Load();
    }

    static GameObject Find(string path)
    {
        GameObject found = Scene.Canvas;
        foreach (string name in path.Split('/'))
        {
            found = Enumerable.Range(0, found.transform.childCount).Select(i => found.transform.GetChild(i).gameObject).First(child => child.name == name);
        }
        return found;
    }

    static int Spawned(string pool) => Engine.objects.Count(o => o.activeSelf && o.name == pool + "(Clone)");

    static string Text(string path) => Find(path).GetComponent<Text>().text;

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
        PlayerPrefs.SetInt("Tutorial Seen", 1);
        Launch();
        Tap("EntryScreen/Play");
    }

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
        PlayerPrefs.SetInt("Best Kill", 7);
        PlayerPrefs.SetInt("EquippedSkinNumber", 2);
        Launch();

        Assert.True(gm.entryScreen.activeSelf);
        Assert.False(gm.deadScreen.activeSelf);
        Assert.Equal(40, gm.pudges.Count(p => p.activeSelf && p.GetComponent<Pudge>() != null));
        string[] nickNames = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "nickNames.txt"));
        Assert.All(gm.pudges, p => Assert.Contains(p.name, nickNames));
        Assert.Equal(41, AIManager.Instance.pudges.Count);
        Assert.Equal(10, Spawned("BoostPieces"));
        Assert.Equal(100, Spawned("NaturalPieces"));
        Assert.Same(gm.skinsHead.transform.GetChild(2).GetComponent<SkinController>().skinSprite, gm.playerSkin.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
        Assert.True(gm.isSkinEquipped);
        Assert.Equal(1, PlayerPrefs.GetInt("Session Number"));
        Assert.Equal("7", Text("DeadScreen/BestKill"));
    }

    [Fact]
    public void LaunchAfterAPlayedGameOpensTheDeadScreenWithBigPlayOnly()
    {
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
        Assert.False(gm.player.activeSelf);

        Tap("TutorialScreen/Close");

        Assert.True(gm.gameScreen.activeSelf && gm.scoreBoard.activeSelf && gm.player.activeSelf);
        Assert.False(gm.tutorialScreen.activeSelf || gm.entryScreen.activeSelf);
        Assert.Equal("Ann", gm.player.name);
        Assert.Equal("Ann", PlayerPrefs.GetString("Player Name"));
        Assert.All(gm.pudges, p => Assert.True(Vector2.Distance(p.transform.position, gm.player.transform.position) >= 15));
    }

    [Fact]
    public void ALongRoundOfTheThirdSessionOpensTheRatePanelAndAnInterstitial()
    {
        PlayerPrefs.SetInt("Session Number", 2);
        Play();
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
        Assert.DoesNotContain("[ads] interstitial", printed.ToString());
    }
}
