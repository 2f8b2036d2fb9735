using System;
using System.Collections;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace UnityEngine.UI
{
    [SelectionBase, ExecuteInEditMode, DisallowMultipleComponent(), AddComponentMenu("UI/Enchanced Button", 30)]
    public class EnchancedButton : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Header("Enhanced")]
        public AnimationGraphic[] AdditionalGraphics;
        public bool IgnoreDisabled;
        public string HighlightSound;
        public string ClickSound;

        public ClickInputModule OnClickInputModule;
        public StateChanged OnStateChanged;
        // Pairing
        public ButtonsGroup ButtonsGrp;

        public void TestClickAction()
        {
        }

        protected override void DoStateTransition(SelectionState state, bool instant)
        {
            if ((state == SelectionState.Disabled) && (IgnoreDisabled == true))
            {
                state = SelectionState.Normal;
            }

            if (state == SelectionState.Selected)
            {
                state = SelectionState.Pressed;
            }

            bool changed = lastState != (int)state;

            if (IsActive() && IsInteractable())
            {
                if (((state == SelectionState.Highlighted) && (changed == true)) && (lastState != (int)SelectionState.Highlighted) && (lastState != (int)SelectionState.Pressed))
                {
                    MenuSounds.PlaySound(HighlightSound);
                }
                else if (state == SelectionState.Pressed)
                {
                    MenuSounds.PlaySound(ClickSound);
                }
            }

            base.DoStateTransition(state, instant);
            AnimationGraphic.SelectionState additionalState = (AnimationGraphic.SelectionState)state;

#if UNITY_EDITOR
            if (Application.isPlaying == false)
            {
                if (AdditionalGraphics != null)
                {
                    for (int i = 0; i < AdditionalGraphics.Length; ++i)
                    {
                        AdditionalGraphics[i].StartColorTween(additionalState, instant);
                    }
                }
            }
            else
            {
                if (AdditionalGraphics != null)
                {
                    for (int i = 0; i < AdditionalGraphics.Length; ++i)
                    {
                        AdditionalGraphics[i].StartColorTween(additionalState, instant);
                    }
                }
            }
#else
        if (AdditionalGraphics != null)
        {
            for (int i = 0; i < AdditionalGraphics.Length; ++i)
            {
                AdditionalGraphics[i].StartColorTween(additionalState, instant);
            }
        }
#endif
            OnStateChanged.Invoke(this, (ForcedSelectionState)state, Forcing);

            if (ButtonsGrp)
            {
                ButtonsGrp.OnButtonState(this, (ForcedSelectionState)state, Forcing);
            }

            lastState = (int)state;
        }

        private bool Forcing;
        private int lastState;

        public enum ForcedSelectionState
        {
            Normal = 0,
            Highlighted = 1,
            Pressed = 2,
            Selected = 3,
            Disabled = 4,
            HighlightSelected = Highlighted,
            SelectedOnly = Pressed,
        }

        /// <summary>
        /// Force current State.
        /// </summary>
        public void ForceStateTransition(ForcedSelectionState state, bool instant = false)
        {
            if (interactable == false)
            {
                state = ForcedSelectionState.Disabled;
            }

            Forcing = true;
            DoStateTransition((SelectionState)((int)state), instant);
            Forcing = false;

            if (interactable == false)
            {
                ButtonsGrp?.SelectNextInteractable();
            }

            lastState = (int)state;
        }

        public ForcedSelectionState CurrentState => (ForcedSelectionState)currentSelectionState;

        [Serializable]
        public class AnimationGraphic
        {
            public Graphic TargetGraphics;

            public ColorBlock m_Colors = ColorBlock.defaultColorBlock;
            public BlendTypes BlendType = BlendTypes.ColorsAlpha;

            public enum BlendTypes
            {
                Colors = 0,
                ColorsAlpha = 1,
                Alpha = 2,
            }

            public enum SelectionState
            {
                Normal = 0,
                Highlighted = 1,
                Pressed = 2,
                Selected = 3,
                Disabled = 4,
            }

            public void StartColorTween(SelectionState state, bool instant)
            {
                if (TargetGraphics == null)
                {
                    return;
                }

                if (TargetGraphics.gameObject.activeInHierarchy == false)
                {
                    return;
                }

                Color color;
                switch (state)
                {
                    case SelectionState.Normal:
                        color = m_Colors.normalColor;
                        break;
                    case SelectionState.Highlighted:
                        color = m_Colors.highlightedColor;
                        break;
                    case SelectionState.Pressed:
                    case SelectionState.Selected:
                        color = m_Colors.pressedColor;
                        break;
                    case SelectionState.Disabled:
                        color = m_Colors.disabledColor;
                        break;
                    default:
                        color = Color.black;
                        break;
                }

                if (BlendType == BlendTypes.Alpha)
                {
                    TargetGraphics.CrossFadeAlpha(color.a, instant ? 0f : m_Colors.fadeDuration, true);
                }
                else
                {
                    TargetGraphics.CrossFadeColor(color, instant ? 0f : m_Colors.fadeDuration, true, BlendType == BlendTypes.ColorsAlpha);
                }

                if ((BlendType == BlendTypes.ColorsAlpha) || (BlendType == BlendTypes.Alpha))
                {
                    if (TargetGraphics.enabled != (TargetGraphics.color.a > 0f))
                    {
                        TargetGraphics.enabled = TargetGraphics.color.a > 0f;
                    }
                }
            }
        }

        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        { }

        [SerializeField,FormerlySerializedAs("onClick"),Space]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        protected EnchancedButton()
        {
        }

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        [Serializable]
        public class StateChanged : UnityEvent<EnchancedButton, ForcedSelectionState, bool>
        { }

        [Serializable]
        public class ClickInputModule : UnityEvent<EnchancedButton, BaseInputModule>
        { }
        
        public bool onlyGameplay;

        private bool IsInputActivated()
        {
            return interactable && MainMenuCanvas.IsGameInput() && Time.timeScale > 0;
        }

        public override bool IsInteractable()
        {
            if (onlyGameplay)
            {
                return IsInputActivated();
            }

            return base.IsInteractable();
        }

        private void Press(BaseInputModule currentInputModule)
        {
            if (!IsActive() || !IsInteractable())
                return;

            if (ButtonsGrp)
            {
                ButtonsGrp.OnClicked(this);
            }

            m_OnClick.Invoke();
            OnClickInputModule.Invoke(this, currentInputModule);
        }

        /// <summary>
        /// React to a 'click' event -- an event when this button was pressed and let up again)
        /// </summary>
        /// <param name="eventData">Data associated with the event</param>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            Press(eventData.currentInputModule);
        }

        /// <summary>
        /// React to a 'submit' event -- an event when this button was pressed one or more times (must not be a single discrete event; may be a sequence)
        /// </summary>
        /// <param name="eventData">Data associated with the event</param>
        public virtual void OnSubmit(BaseEventData eventData)
        {
            Press(eventData.currentInputModule);

            // if we get set disabled during the press
            // don't run the coroutine.
            if (!IsActive() || !IsInteractable())
                return;

            DoStateTransition(SelectionState.Pressed, false);
            StartCoroutine(OnFinishSubmit());
        }

        private IEnumerator OnFinishSubmit()
        {
            float fadeTime = colors.fadeDuration;
            float elapsedTime = 0f;

            while (elapsedTime < fadeTime)
            {
                elapsedTime += Time.unscaledDeltaTime;
                yield return null;
            }

            DoStateTransition(currentSelectionState, false);
        }
    }
}
