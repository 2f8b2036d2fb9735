/*
 * Exercises menu components in a running engine, building every object in code and stepping frames
 * with EngineLoop. The cases are: a button group's default selection, pointer switching, clicks
 * and skipping of unusable buttons; a layout group that shifts each child sideways by the tangent
 * of its angle; a gamepad submit routed through the game's input module; and a submenu forced
 * visible before it has animated.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Builds the group inactive, so the Buttons array and each button's back-reference to the
    /// group are set before the group's activation runs; the navigation mode is copied to every
    /// button.
    /// </summary>
    static ButtonsGroup NewMenu(int count, Navigation.Mode navigation)
    {
        var menu = new GameObject("menu");
        menu.SetActive(false);
        var group = menu.AddComponent<ButtonsGroup>();
        group.Buttons = new EnchancedButton[count];
        for (int i = 0; i < count; i++)
        {
            var go = new GameObject("button" + i, typeof(RectTransform));
            go.transform.SetParent(menu.transform, false);
            group.Buttons[i] = go.AddComponent<EnchancedButton>();
            group.Buttons[i].ButtonsGrp = group;
            group.Buttons[i].navigation = new Navigation { mode = navigation };
        }
        return group;
    }

    [Fact]
    public void ButtonsGroupSelectsItsDefaultAndClicksTheButtonUnderThePointer()
    {
        var events = new GameObject("events").AddComponent<EventSystem>();
        var group = NewMenu(3, Navigation.Mode.Automatic);
        group.DefaultButton = 1;
        var clicks = new List<int>();
        var switches = new List<(int, int)>();
        group.OnClick.AddListener(clicks.Add);
        group.OnSwitch.AddListener((from, to) => switches.Add((from, to)));
        group.gameObject.SetActive(true);
        EngineLoop.Frame();
        // One frame after activation, the group has pushed DefaultButton 1 into the EventSystem's
        // selection.
        Assert.Same(group.Buttons[1].gameObject, events.currentSelectedGameObject);

        var pointer = new PointerEventData(events) { button = PointerEventData.InputButton.Left };
        // Entering button 2 with the pointer already moves the group's current button from 1 to 2,
        // which is why OnSwitch reports (1, 2) before any click.
        ExecuteEvents.Execute(group.Buttons[2].gameObject, pointer, ExecuteEvents.pointerEnterHandler);
        ExecuteEvents.Execute(group.Buttons[2].gameObject, pointer, ExecuteEvents.pointerClickHandler);

        Assert.Equal(2, group.CurrentId);
        Assert.Equal(new[] { (1, 2) }, switches);
        Assert.Equal(new[] { 2 }, clicks);
    }

    [Fact]
    public void ButtonsGroupStepsOverButtonsThatCannotBeUsed()
    {
        new GameObject("events").AddComponent<EventSystem>();
        // With Unity navigation set to None, only the group's own MoveNext and MovePrevious move
        // the selection.
        var group = NewMenu(4, Navigation.Mode.None);
        var clicks = new List<int>();
        group.OnClick.AddListener(clicks.Add);
        group.gameObject.SetActive(true);
        EngineLoop.Frame();
        // These two buttons become unusable only after activation, so the group must skip them
        // when moving, not at setup.
        group.Buttons[1].interactable = false;
        group.Buttons[2].gameObject.SetActive(false);

        // Nothing usable lies before the current button. MoveNext then jumps over 1 and 2 to 3,
        // and since 3 is the last button a further MoveNext fails and leaves 3 current for Press.
        Assert.False(group.MovePrevious());
        Assert.True(group.MoveNext());
        Assert.Equal(3, group.CurrentId);
        Assert.False(group.MoveNext());
        group.Press();
        Assert.Equal(new[] { 3 }, clicks);
    }

    [Fact]
    public void AngleLayoutGroupStacksChildrenDownATiltedLine()
    {
        var list = new GameObject("list", typeof(RectTransform));
        var rect = (RectTransform)list.transform;
        rect.sizeDelta = new Vector2(200f, 300f);
        var group = list.AddComponent<VerticalAngleLayoutGroup>();
        // Spacing, angle and the expand flag are serialized private fields, so they are written
        // through JsonUtility by their serialized names.
        JsonUtility.FromJsonOverwrite("{\"m_Spacing\":10,\"m_Angle\":30,\"m_ChildForceExpandHeight\":false}", group);
        var items = new RectTransform[3];
        for (int i = 0; i < items.Length; i++)
        {
            var item = new GameObject("item" + i, typeof(RectTransform));
            item.transform.SetParent(list.transform, false);
            item.AddComponent<LayoutElement>().preferredHeight = 50f;
            items[i] = (RectTransform)item.transform;
        }
        EngineLoop.Frame();

        LayoutRebuilder.ForceRebuildLayoutImmediate(rect);

        float tan = Mathf.Tan(30f * Mathf.Deg2Rad);
        // Each child is 200 wide, the full width, and 50 high, so the first centre is (100, −25).
        // Each next child sits 50 + 10 = 60 lower and 60 × tan 30° ≈ 34.64 further right, giving x
        // offsets 0, 34.64 and 69.28.
        Assert.Equal(new Vector2(100f, -25f), items[0].anchoredPosition);
        for (int i = 0; i < items.Length; i++)
        {
            Assert.Equal(new Vector2(200f, 50f), items[i].sizeDelta);
            float down = items[0].anchoredPosition.y - items[i].anchoredPosition.y;
            Assert.Equal(60f * i, down, 3);
            Assert.Equal(down * tan, items[i].anchoredPosition.x - items[0].anchoredPosition.x, 3);
        }
    }

    [Fact]
    public void PadButtonSubmitsTheSelectedButton()
    {
        Level.Party();
        GamePadInputModule module = Level.Input();
        EventSystem events = module.GetComponent<EventSystem>();
        var button = new GameObject("play", typeof(RectTransform)).AddComponent<EnchancedButton>();
        int clicks = 0;
        button.onClick.AddListener(() => clicks++);
        events.firstSelectedGameObject = button.gameObject;
        var pad = UnityEngine.InputSystem.InputSystem.AddDevice<Gamepad>();
        // These frames let the EventSystem take up firstSelectedGameObject; with no button
        // pressed, no click may happen yet.
        Run(3);
        Assert.Equal(0, clicks);

        pad.buttonSouth.SetValue(1f);
        Run(3);

        // The submit must come through the game's pad module as the EventSystem's current module
        // and act on the button that is still selected.
        Assert.Same(module, events.currentInputModule);
        Assert.Same(button.gameObject, events.currentSelectedGameObject);
        Assert.Equal(1, clicks);
    }

    [Fact]
    public void SubmenuForcedShownBeforeItsLengthIsSetSitsAtItsShownPose()
    {
        var submenu = new GameObject("submenu").AddComponent<SolvaVo.FreeBlades.UI.Submenu>();
        submenu.Grp = submenu.gameObject.AddComponent<CanvasGroup>();
        submenu.RectTr = new GameObject("rect", typeof(RectTransform)).GetComponent<RectTransform>();
        submenu.Position = new AnimationCurve(new Keyframe(0f, 300f), new Keyframe(1f, 0f));
        submenu.Visibility = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        // ForceShow runs before any frame, yet the assertions expect the end value of both curves:
        // position 300→0 ends at zero and visibility 0→1 ends at alpha 1.
        submenu.ForceShow();
        EngineLoop.Frame();

        Assert.Equal(Vector3.zero, submenu.RectTr.localPosition);
        Assert.Equal(1f, submenu.Grp.alpha);
    }
}
