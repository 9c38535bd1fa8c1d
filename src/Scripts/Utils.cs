/// <summary>
/// Four constant address strings: a store page, a store rating link and two social pages.
/// </summary>
public static class Utils
{
    public const string StorePageURL = "https://play.google.com/store/apps/details?id=io.blobie";
    public const string StorePageURLRate = "market://details?id=io.blobie";
    public const string facebookUrl = "https://www.facebook.com/blobieio";
    public const string twitterUrl = "https://twitter.com/blobieio";
}
