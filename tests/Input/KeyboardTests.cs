/*
 * Remaps the keyboard player's Jump by holding a key while asking the input module manager to set
 * it. It then checks that the new key survives a config reload and drives the player's game input.
 * Tap presses a key and runs one frame.
 */
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class KeyboardTests : InputTest
{
    static void Tap(KeyCode key)
    {
        Input.SimulateKey(key, true);
        EngineLoop.Frame();
    }

    [Fact]
    public void ARemappedKeyTakesOverTheJumpOfTheKeyboardPlayerAndOutlivesAReload()
    {
        BuildLevel();
        MassPartyManager.CreateLocalParty(4);
        Run(1);
        var input = Assert.IsType<GameInputKeyboardAndMouse>(Game.GetPlayerInput(0).gameInput);
        Assert.Equal(KeyCode.Space, InputModuleManager.GetKeyboardAndMouseKeyCode("Jump", 0, 4));

        Tap(KeyCode.Return);
        // Return lies outside the A to Z range the keyboard layout allows for Jump, so the set
        // fails. K lies inside, so it succeeds and is taken from Attack2, which is left with None.
        Assert.False(InputModuleManager.SetKeyboardAndMouseKeyCode("Jump", 0, 4));
        Input.SimulateKey(KeyCode.Return, false);
        Tap(KeyCode.K);
        Assert.True(InputModuleManager.SetKeyboardAndMouseKeyCode("Jump", 0, 4));
        Assert.Equal(KeyCode.None, InputModuleManager.GetKeyboardAndMouseKeyCode("Attack2", 0, 4));
        Input.SimulateKey(KeyCode.K, false);
        EngineLoop.Frame();

        InputModuleManager.ReloadInputConfig();
        Assert.Equal(KeyCode.K, InputModuleManager.GetKeyboardAndMouseKeyCode("Jump", 0, 4));
        Assert.Equal(KeyCode.None, InputModuleManager.GetKeyboardAndMouseKeyCode("Attack2", 0, 4));

        Tap(KeyCode.K);
        Assert.True(input.ButtonJumpPressed());
        Assert.False(input.buttonAttack2DownCache);
        Input.SimulateKey(KeyCode.K, false);
        // Space, the old key, no longer holds Jump.
        Tap(KeyCode.Space);
        Assert.False(input.ButtonJumpHold());
    }
}
