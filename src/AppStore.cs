/*
 * Holds the game's store page addresses for Google Play, the iOS App Store and the Mac App Store
 * as static strings.
 */
using UnityEngine;

public class AppStore {
    public static string GooglePlayLink = "https://play.google.com/store/apps/details?id=com.example.tankgame";
    public static string AppStoreLink = "https://itunes.apple.com/us/app/tank-game/idAPP_STORE_ID?ls=1&mt=8";
    public static string MacAppStoreLink = "https://itunes.apple.com/us/app/tank-game/idMAC_APP_STORE_ID?ls=1&mt=8";
}
