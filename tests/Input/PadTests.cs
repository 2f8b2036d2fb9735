using BrataDor.InputControl;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PadTests : InputTest
{
    [Fact]
    public void APluggedPadGetsItsProfileAndItsJumpReachesThePlayersGameInput()
    {
        BuildLevel();
        MassPartyManager.CreateLocalParty(0);
        EngineLoop.Frame();

        var pad = Plug<DualSenseGamepadHID>();
        var device = InputManager.GetJoystickInputDeviceById(1);
        Assert.Same(pad, device.gamepad);
        Assert.IsType<PlayStation5WinInputSystemProfile>(device.Profile);
        Assert.Equal(1, InputModuleManager.GetActivePadId(0));
        Assert.Equal(InputModuleType.GamePadPs5, InputModuleManager.GetInputModuleType(0));

        var input = Assert.IsType<GameInputPad>(Game.GetPlayerInput(0).gameInput);
        Assert.Equal(0, input.PadId);
        pad.buttonSouth.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(PadModule.ButtonPressed("Jump", 1, 0));
        Assert.True(input.ButtonJumpPressed());
        Assert.True(input.ButtonJumpHold());
        EngineLoop.Frame();
        Assert.False(input.ButtonJumpPressed());
        Assert.True(input.ButtonJumpHold());
        pad.buttonSouth.SetValue(0f);
        EngineLoop.Frame();
        Assert.True(input.ButtonJumpReleased());
    }
}
