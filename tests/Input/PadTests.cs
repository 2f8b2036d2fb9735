/*
 * Follows a pad from plugging to the player's game input: the profile chosen by layout, slot and
 * module type, Jump presses, remapping, named vibrations and their timing, the light bar, and a
 * pad returning after unplugging. Each test advances the engine frame by frame.
 */
using BrataDor.InputControl;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;

public class PadTests : InputTest
{
    [Fact]
    public void APluggedPadGetsItsProfileAndItsJumpReachesThePlayersGameInput()
    {
        // The first pad gets slot 1 and a PS5 profile. Player 0's game input holds pad index 0,
        // while the manager reports slot 1 as its active pad.
        var pad = PlayOnPad();
        var device = InputManager.GetJoystickInputDeviceById(1);
        Assert.Same(pad, device.gamepad);
        Assert.IsType<PlayStation5WinInputSystemProfile>(device.Profile);
        Assert.Equal(1, InputModuleManager.GetActivePadId(0));
        Assert.Equal(InputModuleType.GamePadPs5, InputModuleManager.GetInputModuleType(0));

        var input = Assert.IsType<GameInputPad>(Game.GetPlayerInput(0).gameInput);
        Assert.Equal(0, input.PadId);
        // South is Action1, which the pad layout binds to Jump. Pressed is true only on the frame
        // the button goes down, Hold is true while it stays down, and Released is true on the
        // frame after it comes up.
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

    [Fact]
    public void ARemappedPadButtonJumpsThePlayerAndLeavesTheActionItCameFrom()
    {
        var pad = PlayOnPad();
        var input = (GameInputPad)Game.GetPlayerInput(0).gameInput;

        // The test expects Jump to refuse Start and to accept North, read as Action4 within Jump's
        // LeftBumper to Action4 mapping. Action4 is then taken from Attack2, which is left with
        // None.
        pad.startButton.SetValue(1f);
        EngineLoop.Frame();
        Assert.False(InputModuleManager.SetGamePadKeyCode("Jump", 0, 0));
        pad.startButton.SetValue(0f);
        pad.buttonNorth.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(InputModuleManager.SetGamePadKeyCode("Jump", 0, 0));
        Assert.Equal(InputControlType.Action4, InputModuleManager.GetGamePadKeyCode("Jump", 0, 0));
        Assert.Equal(InputControlType.None, InputModuleManager.GetGamePadKeyCode("Attack2", 0, 0));

        pad.buttonNorth.SetValue(0f);
        EngineLoop.Frame();
        pad.buttonNorth.SetValue(1f);
        EngineLoop.Frame();
        Assert.True(input.ButtonJumpPressed());
        Assert.False(input.buttonAttack2DownCache);
    }

    [Fact]
    public void ANamedVibrationRunsThePlayersPadMotorsUntilItsTimeIsOver()
    {
        BuildLevel();
        var pad = Plug<DualSenseGamepadHID>();
        FlowScene.Make<VibrationConfigManager>("Vibrations", v =>
            JsonUtility.FromJsonOverwrite("{\"configs\":[{\"name\":\"hit\",\"vibration\":{\"time\":0.5,\"pcPs5\":{\"leftMotor\":0.8,\"rightMotor\":0.4}}}]}", v));

        // hit sets 0.8 on the left motor and 0.4 on the right for 0.5 seconds. Both motors are
        // expected back at 0 after 0.45 to 0.55 seconds of unscaled time.
        VibrationConfigManager.SetVibration("hit", 0);
        Assert.Equal(0.8f, pad.lowFrequencyMotorSpeed);
        Assert.Equal(0.4f, pad.highFrequencyMotorSpeed);
        float start = Time.unscaledTime;
        Assert.True(RunUntil(() => pad.lowFrequencyMotorSpeed == 0f, 60));
        Assert.InRange(Time.unscaledTime - start, 0.45f, 0.55f);
        Assert.Equal(0f, pad.highFrequencyMotorSpeed);

        // With the player's vibration flag off, the same vibration leaves the motor at 0.
        InputModuleManager.SetGamePadBoolGameParameter(GamePadInputConfig.BoolGameParameter.Vibration, false, 0);
        VibrationConfigManager.SetVibration("hit", 0);
        Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
    }

    [Fact]
    public void APlayersPadColourLightsTheBarAndEndsARunningRumble()
    {
        BuildLevel();
        var pad = Plug<DualSenseGamepadHID>();
        // A config with only a 2 second time runs the low-frequency motor at 1. Setting a colour
        // then lights the bar at once, and two frames later the rumble has stopped.
        InputModuleManager.SetVibration(0, new InputDeviceVibrationConfig { time = 2f });
        Run(6);
        Assert.Equal(1f, pad.lowFrequencyMotorSpeed);

        InputModuleManager.SetColor(0, Color.red);
        Assert.Equal(Color.red, pad.lightBarColor);
        Run(2);
        Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
    }

    [Fact]
    public void EachLayoutGetsItsProfileAndAnUnpluggedPadComesBackToItsPlayer()
    {
        BuildLevel();
        var first = Plug<DualSenseGamepadHID>();
        Plug<XInputControllerWindows>();
        Plug<ArcadeStick>();
        // Pads take slots 1, 2 and 3 in plug order, one per player. The unrecognised layout gets
        // the unknown profile, named after its layout.
        Assert.Equal(new[] { 1, 2, 3 }, new[] { InputModuleManager.GetActivePadId(0), InputModuleManager.GetActivePadId(1), InputModuleManager.GetActivePadId(2) });
        Assert.IsType<XInputControllerInputSystemProfile>(InputManager.GetJoystickInputDeviceById(2).Profile);
        Assert.Equal(InputModuleType.GamePadXboxOne, InputModuleManager.GetInputModuleType(1));
        var unknown = Assert.IsType<UnknownInputSystemProfile>(InputManager.GetJoystickInputDeviceById(3).Profile);
        Assert.Equal("Unknown Device (ArcadeStick)", unknown.Name);

        // Removing the first pad clears player 0's active pad and that pad's slot, while the other
        // pads keep slots 2 and 3. A new pad of the same layout takes slot 1 and goes back to
        // player 0.
        InputSystem.RemoveDevice(first);
        Assert.True(RunUntil(() => InputModuleManager.GetActivePadId(0) < 0, 90));
        Assert.Equal(0, Slot(first));
        Assert.Equal(2, InputModuleManager.GetActivePadId(1));
        Assert.Equal(3, InputModuleManager.GetActivePadId(2));

        var back = Plug<DualSenseGamepadHID>();
        Assert.Equal(1, Slot(back));
        Assert.Equal(1, InputModuleManager.GetActivePadId(0));
    }
}
