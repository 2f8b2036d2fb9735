/*
 * Walks through the in-game controls tutorial. With the game HUD up, the layout choice splash
 * opens over it and takes control from the hero. Holding Submit on the pad fills its progress bar
 * and picks the selected layout, which opens that layout's hold splash. A second hold closes that
 * splash and gives control back. The splashes are prefabs kept out of the pool manager; the choice
 * splash has four layout buttons and two descriptions.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class TutorialTests : GameplayTest
{
    static GameObject HoldSplash(string name)
    {
        return FlowScene.Prefab<TutorialHoldButton>(name, h =>
        {
            h.usePoolManager = false;
            h.inputKey = ButtonInputType.Submit;
            // The bar fills while Submit is held; the test reads its fillAmount.
            h.progressBars = new[] { FlowScene.Child<Image>(h, "Bar") };
        });
    }

    // The layout choice: two pad layouts, two keyboard layouts, each with its description.
    static GameObject LayoutSplash(GameObject leftAnalog, GameObject standard)
    {
        return FlowScene.Prefab<TutorialControlsSelectionSplash>("TutorialControlsSelection", s =>
        {
            s.usePoolManager = false;
            s.inputKey = ButtonInputType.Submit;
            s.progressBars = new[] { FlowScene.Child<Image>(s, "Bar") };
            s.TutorialControls_LeftAnalogButtons = leftAnalog;
            s.TutorialControls_Default = standard;
            // Both keyboard layouts and the default pad layout point at the same standard splash;
            // only the left-analog choice opens a splash of its own.
            s.TutorialControlsKeyboard_Default = standard;
            s.TutorialControlsKeyboard_OnlyButtons = standard;
            s.Buttons = FlowScene.Child<ButtonsGroup>(s, "Layouts");
            s.Buttons.Buttons = new EnchancedButton[4];
            s.Descriptions = new GameObject[2];
            for (int i = 0; i < 4; i++)
            {
                s.Buttons.Buttons[i] = FlowScene.Child<EnchancedButton>(s.Buttons, "Layout" + i);
            }
            for (int i = 0; i < 2; i++)
            {
                s.Descriptions[i] = FlowScene.Child<RectTransform>(s, "Description" + i).gameObject;
            }
        });
    }

    [Fact]
    public void HoldingSubmitPicksTheLayoutThenHoldingAgainReturnsToTheGame()
    {
        var hero = Level.Hero(GamePlayer.PlayerName.Tetsuo, Vector3.zero);
        GameHud(hero);
        Assert.True(hero.CanBeControlled());
        GameObject leftAnalog = HoldSplash("TutorialControls_LeftAnalogButtons"), standard = HoldSplash("TutorialControls_Default");
        GameHudMenu.StartInGameMenuAction(LayoutSplash(leftAnalog, standard));
        Run(2);
        var choice = Assert.IsType<TutorialControlsSelectionSplash>(MainMenuCanvas.ActiveMenu);
        // When the splash opens, the first layout button is selected and the first description is
        // shown.
        Assert.Equal(0, choice.Buttons.CurrentId);
        Assert.True(choice.Descriptions[0].activeSelf);
        Assert.False(hero.CanBeControlled());

        Pad.buttonSouth.SetValue(1f);
        // Sixty frames of holding fill the bar to about half, 0.4 to 0.6, so a full hold takes
        // roughly twice that; the wait below allows 120 frames.
        Run(60);
        Assert.InRange(choice.progressBars[0].fillAmount, 0.4f, 0.6f);
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu is TutorialHoldButton, 120));
        Assert.Equal("TutorialControls_LeftAnalogButtons(Clone)", MainMenuCanvas.ActiveMenu.name);
        // Picking layout 0 sets player 0's pad controls to LeftAnalogButtons.
        Assert.Equal(GamePadInputConfig.PadControlTypes.LeftAnalogButtons, InputModuleManager.GetGamePadControlsType(0));

        var controls = (TutorialHoldButton)MainMenuCanvas.ActiveMenu;
        Pad.buttonSouth.SetValue(0f);
        Run(30);
        // Letting go empties the bar within 30 frames, so the second hold starts from zero.
        Assert.Equal(0f, controls.progressBars[0].fillAmount);
        Pad.buttonSouth.SetValue(1f);
        Assert.True(RunUntil(() => MainMenuCanvas.ActiveMenu == null, 180));
        // Closing the splash turns its object off rather than destroying it, and the hero can be
        // controlled again.
        Assert.False(controls.gameObject.activeSelf);
        Assert.True(hero.CanBeControlled());
    }
}
