/*
 * Combines three separate time-scale requests (menu, game and developer) into Unity's global
 * Time.timeScale by taking the smallest. Each setter stores its value and then calls Refresh. The
 * game setter, unless told not to, and Reset also update the music pitch through MusicManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Mirror;
using SFX;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using Steamworks;

public class TimeScaleManager
{
    private static float menuTimeScale = 1.0f;
    private static float gameTimeScale = 1.0f;
    private static float developerTimeScale = 1.0f;

    public static void Reset()
    {
        menuTimeScale = 1;
        gameTimeScale = 1;
        developerTimeScale = 1;
        Refresh();
        MusicManager.SetGameplayPitch();
    }


    private static bool IsOnlineGame()
    {
        return !MassPartyManager.IsStateNone();
    }

    public static void SetMenuTimeScale(float timeScale)
    {
        //To let online menus works out of scene, if an online game is on going, the menu time scale cannot be 0 at all time.
        if (IsOnlineGame() && timeScale <= 0 && !FreeBladesSynchronization.IsOnlineMenuTimeScaleEnabled())
        {
            // For example, a menu request of 0 during an online game with that flag off is stored
            // as 1, so the time scale is set by the game and developer values alone.
            menuTimeScale = 1.0f;
        }
        else
        {
            menuTimeScale = timeScale;
        }
        Refresh();
    }

    public static void SetGameTimeScale(float timeScale, bool UpdateEffects = true)
    {
        gameTimeScale = timeScale;
        Refresh();
        if (UpdateEffects)
            MusicManager.SetGameplayPitch();

    }

    public static float GetGameTimeScale()
    {
        return gameTimeScale;
    }
    public static void SetDeveloperTimeScale(float timeScale)
    {
        developerTimeScale = timeScale;
        Refresh();
    }

    public static void Refresh()
    {
        // For example, menu 1, game 0.5 and developer 2 give 0.5. Nothing here clamps the inputs.
        Time.timeScale = Mathf.Min(Mathf.Min(menuTimeScale, gameTimeScale), developerTimeScale);
    }
}
