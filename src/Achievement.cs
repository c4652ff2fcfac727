/*
 * Counts rituals and unlocks Steam achievements, setting one only when Steam reports it still
 * locked.
 */
using Steamworks;
using UnityEngine;
public class Achievement : Singleton<Achievement>
{
    public void AddRitualCount()
    {
        Data.RitualCount++;
        // Exact equality unlocks at the thirtieth ritual, not beyond.
        if (Data.RitualCount == 30) GetAchieve("13");
    }

    public void GetAchieve(string achieveID)
    {
        bool state;
        var achieveName = "ACHIEVEMENT_" + achieveID;
        if (SteamUserStats.GetAchievement(achieveName, out state))
        {
            if (!state)
                SteamUserStats.SetAchievement(achieveName);
        }
        // Stores stats even when the lookup fails or nothing was set.
        SteamUserStats.StoreStats();
    }
}
