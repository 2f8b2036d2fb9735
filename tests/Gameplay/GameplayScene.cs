using BrataDor.Utils;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// A level as the Core_Gameplay scene and its level scenes hold it, built piece by piece on the
/// input part of a level (party, input modules, game input manager).
/// </summary>
public abstract class GameplayTest : InputTest
{
    protected Gamepad Pad;

    protected GameplayTest()
    {
        ZalteVioInstance.Init();
        ZalteVio.DeleteAllFromAllTypes();
    }

    // A menu prefab: its view with the canvas group it fades.
    protected static GameObject MenuPrefab<T>(string name) where T : StandardMenuView
    {
        return FlowScene.Prefab<T>(name, m => m.usePoolManager = false);
    }

    /// <summary>
    /// The gameplay canvas started straight into the game HUD, over the level's input part and a
    /// local party of one on a pad; returns the HUD menu.
    /// </summary>
    protected GameHudMenu GameHud(params GameCharacter[] heroes)
    {
        FlowScene.WithoutSteam();
        FlowScene.Levels();
        BuildLevel(heroes);
        Pad = Plug<DualSenseGamepadHID>();
        MassPartyManager.CreateLocalParty(0);
        FlowScene.Make<MainMenuCanvas>("MainMenuCanvas", c =>
        {
            c.startWithGameHud = true;
            c.MenuPivot = new GameObject("MenuPivot");
            c.MenuPivot.transform.SetParent(c.transform, false);
            c.disabledCanvas = FlowScene.Child<RectTransform>(c, "Disabled");
            c.menuCanvas = new Canvas[6];
            for (int i = 0; i < c.menuCanvas.Length; i++)
            {
                c.menuCanvas[i] = FlowScene.Child<Canvas>(c, "Canvas" + i);
            }
        });
        EngineLoop.Frame();
        var hud = (GameHudMenu)MainMenuCanvas.ShowMenu(MenuPrefab<GameHudMenu>("GameHudMenu"), null, true);
        EngineLoop.Run(3);
        return hud;
    }
}
