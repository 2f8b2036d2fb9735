/*
 * A generic popup with a fixed set of text slots and input-bound buttons that callers fill at
 * runtime. SetText and SetButton enable a slot and fill it. Button actions are set in code and not
 * serialized, so a button does nothing until SetButton has run for it. Each frame, Update polls
 * every button's input and runs the action of the first one pressed; otherwise it runs the
 * optional per-frame update action.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine;
using TMPro;
using SolvaVo.FreeBlades.UI;

namespace SolvaVo.FreeBlades
{
  public class PopupMenu : StandardMenuView
  {
    [Serializable]
    public class PopupText
    {
      public TMP_Text text;
      public void Enable()
      {
        MassUtils.SetActive(text.gameObject, true);
      }
      public void Disable()
      {
        MassUtils.SetActive(text.gameObject, false);
      }
    }

    [Serializable]
    public class PopupButton
    {
      [Tooltip("input string dla buttona")]
      public string input;
      [Tooltip("InputKeyImage dla buttona")]
      public InputKeyImageBase inputKeyImage;
      [Tooltip("tekst dla buttona")]
      public TMP_Text[] text;
      [NonSerialized]
      public Action<PopupMenu> action;

      public void SetButtonInput(string input)
      {
        this.input = input;

        this.inputKeyImage.inputKey = input;
        this.inputKeyImage.OnUpdate(false);
      }

      public void RunAction(PopupMenu menu)
      {
        if (action != null)
          action(menu);
      }

      public void Enable()
      {
        for (int i = 0; i < text.Length; i++)
          MassUtils.SetActive(text[i].gameObject, true);
      }
      public void Disable()
      {
        for (int i = 0; i < text.Length; i++)
          MassUtils.SetActive(text[i].gameObject, false);
      }
    }

    [Tooltip("teksty popupa")]
    public PopupText[] texts;
    [Tooltip("buttony popupa")]
    public PopupButton[] buttons;

    Action<PopupMenu> updateAction_;

    void OnEnable()
    {
    }

    void Update()
    {
      if (!AllowUpdate()) return;

      for (int i = 0; i < buttons.Length; i++)
      {
        // Buttons are checked in array order and only the first pressed one runs; returning also
        // skips the update action for that frame.
        if (InputModuleManager.ButtonPressed(buttons[i].input))
        {
          ButtonAction(i);
          return;
        }
      }

      if (updateAction_ != null)
        updateAction_(this);
    }

    public void ButtonAction(int buttonId)
    {
      // AllowUpdate is checked again and out-of-range ids are ignored, because this public method
      // can be called from outside Update.
      if (!AllowUpdate()) return;

      if (buttonId >= 0 && buttonId < buttons.Length)
      {
        buttons[buttonId].RunAction(this);
      }
    }

    #region SetterMethods

    public static void SetText(TMP_Text textElement, string text)
    {
      // The ordinal comparison skips reassigning unchanged text, so the text component is left
      // alone when nothing differs.
      if (string.CompareOrdinal(textElement.text, text) != 0)
        textElement.text = text;
    }

    public void SetUpdateAction(Action<PopupMenu> updateAction)
    {
      updateAction_ = updateAction;
    }

    public void SetText(int id, string text)
    {
      if (id >= 0 && id < texts.Length)
      {
        texts[id].Enable();

        SetText(texts[id].text, text);
      }
    }

    public void SetButton(int id, string buttonInput, string buttonText, Action<PopupMenu> buttonAction)
    {
      if (id >= 0 && id < buttons.Length)
      {
        buttons[id].Enable();

        // Sets both the stored input name that Update polls and the key image, whose icon is
        // refreshed.
        buttons[id].SetButtonInput(buttonInput);

        for (int i = 0; i < buttons[id].text.Length; i++)
          SetText(buttons[id].text[i], buttonText);

        buttons[id].action = buttonAction;
      }
    }

    public void CloseMenu()
    {
      MainMenuCanvas.HideMenu(this, null, false);
    }

    #endregion
  }
}
