/*
 * Plays a show or hide cutscene for a HUD element and runs a callback when it ends. Starting
 * either direction stops the other cutscene and clears the other pending callback, so only the
 * latest request's callback can fire. If the cutscene fails to start, the callback runs at once;
 * otherwise it waits for a ShowEnd or HideEnd call.
 */
using SolvaVo.FreeBlades;
using System;
using UnityEngine;

public class BaseHudElement : MonoBehaviour, ICustomMenu
{
    public CutsceneBase showMenuCutscene;
    public CutsceneBase hideMenuCutscene;

    private Action showEnd_ = null;
    private Action hideEnd_ = null;

    public void ShowMenuCutscene( Action _showEnd)
    {
        showEnd_ = _showEnd;
        hideEnd_ = null;
            
        CutsceneBase.StopCutscene(hideMenuCutscene);
        if (!CutsceneBase.StartCutscene(showMenuCutscene, gameObject ) )
        {
            ShowEnd();
        }
    }
    /// <summary>
    /// Restarts the show only while the hide cutscene is running; otherwise nothing happens and
    /// _showEnd is never called.
    /// </summary>
    public void ShowActiveMenuCutscene(Action _showEnd)
    {
        if(CutsceneBase.IsCutsceneRunning(hideMenuCutscene))
        {
            ShowMenuCutscene(_showEnd);
        }
    }

    public void ShowEnd()
    {
        if (showEnd_ != null) showEnd_();
    }

    public void HideMenuCutscene(Action _hideEnd)
    {
        showEnd_ = null;
        hideEnd_ = _hideEnd;

        CutsceneBase.StopCutscene(showMenuCutscene);
        if (!CutsceneBase.StartCutscene(hideMenuCutscene, gameObject ) )
        {
            HideEnd();
        }

    }

    public void HideEnd()
    {
        if (hideEnd_ != null) hideEnd_();
    }

}
