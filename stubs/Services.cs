// Stand-ins for the outside services and the device that the game calls: GameAnalytics, the native preloader popup
// (MNP), the share sheet (UM_ShareUtility), ads (AdManager: a rewarded ad is always ready), the leaderboards
// (SocialPlatformsManager) and the screenshot renderer (CaptureScreenshot). Each prints what it would do.
using System;
using System.Collections;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        /// <summary>
        /// This stub only prints the event name and value, while the GameAnalytics SDK records
        /// design events and sends them to its service.
        /// </summary>
        public static void NewDesignEvent(string eventName) => Console.WriteLine("[analytics] " + eventName);
        public static void NewDesignEvent(string eventName, float value) => Console.WriteLine($"[analytics] {eventName} {value}");
    }
}

public static class MNP
{
    public static void ShowPreloader(string title, string message) => Console.WriteLine($"[popup] {title} {message}");
    public static void HidePreloader() => Console.WriteLine("[popup] hidden");
}

public static class UM_ShareUtility
{
    public static void FacebookShare(string text, Texture2D image = null) => Share("Facebook", text, image);
    public static void TwitterShare(string text, Texture2D image = null) => Share("Twitter", text, image);
    static void Share(string site, string text, Texture2D image) =>
        Console.WriteLine($"[share] {site}: {text}" + (image == null ? "" : $" + image {image.width}x{image.height}"));
}

public class AdManager
{
    public enum IncentivizedAdType { BiggerBase }

    public static AdManager instance = new AdManager();

    public void StartCountDown() => Console.WriteLine("[ads] countdown started");
    public bool IsIncentivizedAdAvaiable(IncentivizedAdType type) => true;
    public void ShowIncentivizedAd(IncentivizedAdType type) => Console.WriteLine("[ads] rewarded ad " + type);

    public bool ShowInterstitialAd()
    {
        Console.WriteLine("[ads] interstitial");
        return true;
    }
}

public class SocialPlatformsManager
{
    public static SocialPlatformsManager instance = new SocialPlatformsManager();

    public void SendBestKill(int kills) => Console.WriteLine("[leaderboard] best kill " + kills);
    public void SendHighscore(int score) => Console.WriteLine("[leaderboard] high score " + score);
    public void ShowLeaderboard() => Console.WriteLine("[leaderboard] shown");
}

public class CaptureScreenshot
{
    public static CaptureScreenshot instance = new CaptureScreenshot();

    public Texture2D ScreenshotWithLogoTexture;

    public IEnumerator TakeScreenshotWithLogoCoroutine()
    {
        yield return null;
        ScreenshotWithLogoTexture = new Texture2D(720, 1280);
    }
}
