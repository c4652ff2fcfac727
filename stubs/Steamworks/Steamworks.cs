// Stand-in for Steamworks.NET (Steamworks) and its SteamManager component. The Steam client is a
// platform service and is not rebuilt: achievements are held in memory for the process, and the
// overlay only logs the address it would open.
using System.Collections.Generic;
using UnityEngine;

namespace Steamworks
{
    public static class SteamAPI
    {
        internal static bool initialized;

        public static bool Init() => initialized = true;

        public static void Shutdown() => initialized = false;
    }

    public static class SteamUserStats
    {
        private static readonly HashSet<string> achieved = new HashSet<string>();

        /// <summary>False when the lookup fails (Steam not initialised); else the earned state.</summary>
        public static bool GetAchievement(string pchName, out bool pbAchieved)
        {
            pbAchieved = achieved.Contains(pchName);
            return SteamAPI.initialized;
        }

        public static bool SetAchievement(string pchName)
        {
            if (!SteamAPI.initialized)
            {
                return false;
            }
            achieved.Add(pchName);
            Debug.Log("Steam: achievement " + pchName + " set");
            return true;
        }

        public static bool ClearAchievement(string pchName) => achieved.Remove(pchName);

        public static bool StoreStats() => SteamAPI.initialized;
    }

    public static class SteamFriends
    {
        public static void ActivateGameOverlayToWebPage(string pchURL) => Debug.Log("Steam overlay: " + pchURL);
    }
}

public class SteamManager : MonoBehaviour
{
    private void Awake() => Steamworks.SteamAPI.Init();

    private void OnDestroy() => Steamworks.SteamAPI.Shutdown();
}
