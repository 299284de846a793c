/*
 * Holds shared static string settings: the screenshot file name and the Android and iOS store page
 * addresses.
 */
using UnityEngine;

public static class Defines
{
 	public static string ScreenshotFileName = "Screenshot.png";

    public static string StoreUrlAndroid = "https://play.google.com/store/apps/details?id=YOUR_ANDROID_PACKAGE_ID";
    public static string StoreUrlIOS = "https://itunes.apple.com/app/idYOUR_IOS_APP_ID";
}
