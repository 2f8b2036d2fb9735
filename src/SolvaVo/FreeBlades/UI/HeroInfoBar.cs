/*
 * Drives one hero's HUD panel: the name, the player tag and colour, the avatar or death marker,
 * the score, the rage and evade slides, and a health bar. Health is held twice: `value` is the
 * target and `animValue` is what `Fill` is drawn from. The nested `Damage`, `Heal` and `Transfer`
 * actions change both values. While animating, each action registers its `UpdateUI` with
 * `UiManager`, and each redraws through `UpdateFill` and `SetAlpha`. `AddDamage`, `HealHp` and
 * `TransferHp` collapse the other two actions before starting theirs. `SetHP` ends every action
 * and snaps the bar, and `OnDestroy` deregisters whatever is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades.UI
{
    public class HeroInfoBar : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the zero-based player id in `SetId`; an id outside the array falls back to
        /// white.
        /// </summary>
        [Header("Players")]
        public Color[] PlayerColors;
        public Material[] PlayerDashMaterials;

        /// <summary>
        /// These instances get their tuning fields from the inspector, and their `Owner` is set on
        /// first use. `Clear` therefore does nothing on a `Damage` that has never been hit.
        /// </summary>
        [Header("Settings")]
        [SerializeField]
        private Damage HpDamage;

        [SerializeField]
        private Heal HpHeal;

        [SerializeField]
        private Transfer HpTransfer;


        /// <summary>
        /// The colour `Fill` returns to when a heal or transfer finishes, and the start colour of
        /// their tint blend.
        /// </summary>
        public Color NormalColor;
        public Image PlayerColor;


        [Header("UI")]
        public Image AvatarImg;
        public Image AvatarInactiveImg;

        public Image Fill;
        public Image FillRemove;

        public Image ComboColor;

        public Image Evade;

        public Image Rage;
        public GameObject[] RageActivatedObjects;

        public TextMeshProWithOutline HeroName;
        public TextMeshProWithOutline PlayerId;
        public UiGlow Score;
        public RectTransform Death;

        /// <summary>
        /// Divisor for every normalisation; it starts at 100, and `SetHP` keeps it above zero.
        /// </summary>
        private float maxValue = 100;
        /// <summary>
        /// Target health after the last change. It is read by `CurrentValue` and `RefreshAvatar`,
        /// and it moves at once on every damage, heal or transfer.
        /// </summary>
        private float value;
        /// <summary>
        /// Health as drawn. `UpdateFill` sizes `Fill` from this value, and it trails `value` while
        /// a heal or transfer animates.
        /// </summary>
        private float animValue;
        /// <summary>
        /// Starts far below any lerp, so the first `SetRage` is never skipped as unchanged. If that
        /// first value is 1 or more, it turns the rage objects on; below 1 it leaves them as the
        /// scene has them.
        /// </summary>
        private float LastRage = -10000.0f;

        /// <summary>
        /// Fill width in pixels: `ZeroPixels` at zero or below, otherwise `MinPixels` to
        /// `MaxPixels` by health fraction. For example, 50 of 100 gives 10 + 243 × 0.5 = 131.5,
        /// floored to 131.
        /// </summary>
        public int ZeroPixels = 9;
        public int MinPixels = 10;
        public int MaxPixels = 253;

        #region Cleaner

        /// <summary>
        /// Each action removes its `UpdateUI` from `UiManager` if it is still animating, so no
        /// callback touches this bar's images after destruction; then `Hud.RebuildLayouts` runs.
        /// </summary>
        private void OnDestroy()
        {
            HpDamage.DestroyClean();
            HpHeal.DestroyClean();
            HpTransfer.DestroyClean();

            Hud.RebuildLayouts();
        }

        #endregion

        #region Properties
        /// <summary>
        /// Returns the target, not `animValue`, so during a heal this already reports the healed
        /// amount.
        /// </summary>
        public float CurrentValue
        {
            get
            {
                return value;
            }
        }

        /// <summary>
        /// `SetHP` does not clamp `value`, so the result can leave the 0–1 range.
        /// </summary>
        public float CurrentValueNormalized
        {
            get
            {
                return value / maxValue;
            }
        }

        #endregion

        #region Interface

        #region Player



        /// <summary>
        /// The score is set without a glow, so setting up a panel does not flash it. `StartRage` is
        /// passed straight to `SetRage` as the 0–1 lerp, so 1 means full. The inactive avatar image
        /// is optional.
        /// </summary>
        public void SetPlayer(string Name, int PlayerID, Sprite Avatar, Sprite AvatarInactive, int StartScore = 0, int StartRage = 0)
        {
            SetName(Name);
            SetId(PlayerID);

            AvatarImg.sprite = Avatar;
            if (AvatarInactiveImg)
            {
                AvatarInactiveImg.sprite = AvatarInactive;
            }


            SetScore(StartScore, false);
            SetRage(StartRage);
        }

        public void SetName(string Name)
        {
            HeroName.SetText(Name);
        }

        public void SetId(int PlayerID)
        {
            if (PlayerId.text)
            {
                // The tag is one-based: `PlayerID` 0 shows "P1".
                PlayerId.SetText("P" + (PlayerID + 1));

                if (PlayerID >= 0 && PlayerID < PlayerColors.Length)
                {
                    ApplyColor(PlayerColors[PlayerID]);
                }
                else
                {
                    ApplyColor(Color.white);
                }
            }
        }

        /// <summary>
        /// `lerp` 0 puts the marker at x = -1 and 1 puts it at x = -72, e.g. 0.5 gives -36.5.
        /// `Mathf.Lerp` clamps, and the whole local position is replaced, so y and z become 0.
        /// </summary>
        public void SetEvade(float lerp)
        {
            if (Evade == null) return;

            Evade.rectTransform.localPosition = Vector3.right * Mathf.Lerp(-1.0f, -72.0f, lerp);
        }

        /// <summary>
        /// The player marker and the combo image always share one colour.
        /// </summary>
        private void ApplyColor(Color col)
        {
            PlayerColor.color = col;
            ComboColor.color = col;
        }

        public void SetScore(int Score, bool Animation = true)
        {
            if (this.Score != null)
            {
                // Spaces in the pattern group digits in threes, e.g. 1234567 shows as "1 234 567";
                // the trailing 0 keeps a zero score visible as "0".
                this.Score.text = Score.ToString("### ### ##0");
                if (Animation)
                {
                    this.Score.Glow();
                }
            }
        }

        /// <summary>
        /// Moves the rage slide and toggles `RageActivatedObjects` only when the value crosses 1:
        /// rising from below 1 to 1 or more turns them on, and falling back turns them off. Values
        /// that stay on one side leave them alone.
        /// </summary>
        public void SetRage(float rageLerp)
        {
            if (Rage == null) return;
            // The same value as last time does nothing, not even a reposition.
            if (LastRage == rageLerp) return;

            if (LastRage < 1.0f && rageLerp >= 1.0f)
            {
                for (int i = 0; i < RageActivatedObjects.Length; i++)
                {
                    RageActivatedObjects[i].SetActive(true);
                }
            }
            else if (LastRage >= 1.0f && rageLerp < 1.0 )
            {
                for (int i = 0; i < RageActivatedObjects.Length; i++)
                {
                    RageActivatedObjects[i].SetActive(false);
                }
            }


            // 0 gives x = -152 and 1 gives x = -1; `Mathf.Lerp` clamps above 1.
            Rage.rectTransform.localPosition = Vector3.right * Mathf.Lerp(-152.0f, -1.0f, rageLerp);

            LastRage = rageLerp;
        }
        #endregion

        #region Hp

        /// <summary>
        /// A common base lets `Colapse(HpBarAction)` compare any incoming action with the three
        /// fields; the default `Colapse` does nothing.
        /// </summary>
        public class HpBarAction
        {
            public virtual void Colapse()
            { }
        }

        /// <summary>
        /// Shows lost health with `FillRemove` behind `Fill`. `Fill` drops at once to the new
        /// value, while `FillRemove` keeps the earlier width, fully visible, for `DamageHoldTime`
        /// seconds. It then fades over `DamageHideTime` seconds and is hidden.
        /// </summary>
        [Serializable]
        public class Damage : HpBarAction
        {
            private HeroInfoBar Owner;
            public Vector3 ComboVector;
            public float DamageHoldTime = 2.0f;
            public float DamageHideTime = 0.2f;
            public float ComboUp = 4.0f;
            public float ComboAlpha = 2.0f;
            public float DamageAlpha = 6.0f;

            /// <summary>
            /// Seconds since the last hit of the current chain; 0 means idle with `FillRemove`
            /// hidden.
            /// </summary>
            private float Lerp;
            /// <summary>
            /// Health before the current chain of hits; it sets the width of `FillRemove`.
            /// </summary>
            private float LastDamageValue;
            private bool IsAnimating;

            public void AddDamageAction(float NewValue, HeroInfoBar Owner)
            {
                this.Owner = Owner;
                // A hit during the hold keeps `LastDamageValue`, so `FillRemove` shows the total
                // lost over chained hits. For example, 80→60 and then 60→40 within the hold leaves
                // `FillRemove` at the width for 80 while `Fill` shows 40.
                if (IsAnimating && Lerp < DamageHoldTime)
                {
                    Lerp = 0;
                    Owner.animValue = NewValue;
					Owner.value = NewValue;
                }
                else
                {
                    // A new chain starts from the current health. If the bar was already fading,
                    // the updater stays registered and the hold simply restarts from 0.
                    Lerp = 0;
                    LastDamageValue = Owner.value;
                    Owner.animValue = NewValue;
					Owner.value = NewValue;

                    if(! IsAnimating)
                        BeginUpdate();
                }

                // `animValue` was snapped, so `Fill` jumps with no animation; `UpdateDamageBar`
                // restores full alpha on `FillRemove` at its chain width.
                Owner.RefreshAvatar();
                UpdateDamageBar();
                Owner.UpdateFill();
            }

            /// <summary>
            /// Skips the rest of the hold so the fade starts on the next update. It has no effect
            /// when idle or already fading.
            /// </summary>
            public override void Colapse()
            {
                if (IsAnimating && Lerp > 0.0f && Lerp < DamageHoldTime)
                {
                    // Set to max
                    Lerp = DamageHoldTime;
                }
            }

            /// <summary>
            /// Hides `FillRemove` by setting alpha 0 and disabling the `Image`.
            /// </summary>
            public void Clear()
            {
                if (Owner == null) return;

                SetAlpha(Owner.FillRemove, 0, true);
            }

            public void DestroyClean()
            {
                if (IsAnimating)
                {
                    EndUpdate();
                }
            }

            #region Updater

            /// <summary>
            /// Removing before adding keeps a single registration of `UpdateUI`.
            /// </summary>
            private void BeginUpdate()
            {
                if (IsAnimating)
                    UiManager.RemoveUpdate(UpdateUI);

                IsAnimating = true;
                UiManager.AddUpdate(UpdateUI);
            }

            private void EndUpdate()
            {
                IsAnimating = false;
                UiManager.RemoveUpdate(UpdateUI);
            }

            #endregion

            #region Damage

            /// <summary>
            /// Full alpha during the hold, then alpha falls linearly. With hold 2 and hide 0.2,
            /// `Lerp` = 2.1 gives v = 1 − 0.1 / 0.2 = 0.5. `Lerp` 0 hides the bar.
            /// </summary>
            private void UpdateDamageLansalix()
            {
                if (Lerp > 0.0f)
                {
                  
                    if(Lerp >= DamageHoldTime)
                    {
                        float v = 1 - (Lerp - DamageHoldTime) / DamageHideTime;
                        SetAlpha(Owner.FillRemove,  v , true);                       
                    }
                    else
                    {
                        SetAlpha(Owner.FillRemove, 1.0f, true);            
                    }
                }
                else
                {
                    Clear();
                }
            }

            /// <summary>
            /// Uses the same pixel mapping as `UpdateFill`, but with no `ZeroPixels` case. Alpha 1
            /// also re-enables an `Image` that `Clear` disabled.
            /// </summary>
            private void UpdateDamageBar()
            {
                SetAlpha(Owner.FillRemove, 1.0f);

                SetFillRemove(Mathf.FloorToInt(Mathf.Lerp(Owner.MinPixels,  Owner.MaxPixels, LastDamageValue / Owner.maxValue)));
            }

            private void SetFillRemove(float value)
            {
                Owner.FillRemove.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
            }

            #endregion
            public void UpdateUI(float DeltaTime)
            {
                // `DeltaTime` is whatever `UiManager` passes to registered callbacks.
                Lerp += DeltaTime;

                // After hold plus fade the remove bar is reset to current health and the updater
                // stops; Lerp = 0 makes UpdateDamageLansalix hide the bar.
                if (Lerp >= (DamageHoldTime + DamageHideTime))
                {
                    LastDamageValue = Owner.value;
                    Lerp = 0;
                    UpdateDamageLansalix();
                    EndUpdate();
                }
                else
                {
                    UpdateDamageLansalix();
                }
            }
        }

        /// <summary>
        /// Raises `value` at once, while `UpdateUI` moves `animValue` toward it so `Fill` grows.
        /// The fill is tinted `HealColor` and blends back to `NormalColor` as the gap closes.
        /// </summary>
        [Serializable]
        public class Heal : HpBarAction
        {
            private HeroInfoBar Owner;
            public Color HealColor;
            public float HealSpeed = 1.0f;
            public float HealColorBlend = 0.1f;

            private float Lerp;
            private float HealHp;
            private bool IsAnimating;

            public void AddHeal(float NewValue, HeroInfoBar Owner)
            {
                this.Owner = Owner;
                // The heal is clamped to `maxValue`. A value at or below current health starts
                // nothing and only refreshes the avatar.
                if (NewValue > Owner.maxValue) NewValue = Owner.maxValue;

                if (NewValue > Owner.value)
                {
                    HealHp = NewValue;
                    Owner.value = NewValue;
                    Lerp = 0;

                    // The fill starts fully tinted.
                    Owner.Fill.color = HealColor;
                    
                    if (!IsAnimating)
                        BeginUpdate();

                    
                }

                Owner.RefreshAvatar();
            }

            /// <summary>
            /// Ends a running heal at once: `Fill` jumps to the healed width and takes
            /// `NormalColor`.
            /// </summary>
            public override void Colapse()
            {
                if (IsAnimating)
                {
                    Clear();
                    EndUpdate();
                }
            }

            public void DestroyClean()
            {
                if (IsAnimating)
                {
                    EndUpdate();
                }
            }

            /// <summary>
            /// Floors the width and restores the normal colour. `Heal`, `Transfer` and `SetHP`
            /// (through `Colapse`) all end their animation here.
            /// </summary>
            public void Clear()
            {
                // Hard set
                Owner.animValue = Owner.value;

                Owner.UpdateFill();
                Owner.Fill.color = Owner.NormalColor;
            }


            #region Updater

            private void BeginUpdate()
            {
                if (IsAnimating)
                    UiManager.RemoveUpdate(UpdateUI);

                IsAnimating = true;
                UiManager.AddUpdate(UpdateUI);
            }

            private void EndUpdate()
            {
                IsAnimating = false;
                UiManager.RemoveUpdate(UpdateUI);
            }

            #endregion

            /// <summary>
            /// The guard stops a call that arrives after `EndUpdate`.
            /// </summary>
            public void UpdateUI(float DeltaTime)
            {
                if (!IsAnimating) return;

                Lerp += DeltaTime;

                // `animValue` is advanced through `MassMath.FixedSmoothValue` toward `HealHp` at
                // rate `HealSpeed × DeltaTime`.
                Owner.animValue = MassMath.FixedSmoothValue(Owner.animValue, HealHp, HealSpeed * DeltaTime);

                // The width is left unfloored while moving, for smooth growth.
                Owner.UpdateFill(false);

                // t = |gap| / `HealColorBlend`, and `Color.Lerp` clamps t. With blend 0.1 the
                // colour stays `HealColor` until the gap is under 0.1, and a gap of 0.05 gives a
                // half blend.
                Owner.Fill.color = Color.Lerp(Owner.NormalColor, HealColor, Mathf.Abs((Owner.animValue - HealHp) / HealColorBlend));

                // The animation ends only when `animValue` equals the target exactly.
                if (Owner.animValue == HealHp)
                {
                    Clear();
                    EndUpdate();
                }
            }
        }


        /// <summary>
        /// Mirrors `Heal` for drops. The target is clamped to 0..`maxValue`, and only values below
        /// current health are accepted. `Fill` shrinks toward the target tinted `TransferColor`;
        /// unlike `Damage`, `FillRemove` is not used.
        /// </summary>
        [Serializable]
        public class Transfer : HpBarAction
        {
            private HeroInfoBar Owner;
            public Color TransferColor;
            public float TransferSpeed = 1.0f;
            public float TransferColorBlend = 0.1f;

            private float Lerp;
            /// <summary>
            /// Holds the transfer target, although the field shares its name with `Heal`'s.
            /// </summary>
            private float HealHp;
            private bool IsAnimating;

            public void AddTransfer(float NewValue, HeroInfoBar Owner)
            {
                this.Owner = Owner;

                if (NewValue > Owner.maxValue)
                {
                    NewValue = Owner.maxValue;
                }
                else if (NewValue < 0)
                {
                    NewValue = 0;
                }

                if (NewValue < Owner.value)
                {

                    HealHp = NewValue;
                    Owner.value = NewValue;
                    Lerp = 0;

                    Owner.Fill.color = TransferColor;

                    if (!IsAnimating)
                        BeginUpdate();
                }

                Owner.RefreshAvatar();
            }

            public override void Colapse()
            {
                if (IsAnimating)
                {
                    Clear();
                    EndUpdate();
                }
            }

            public void Clear()
            {
                // Hard set
                Owner.animValue = Owner.value;

                Owner.UpdateFill();
                Owner.Fill.color = Owner.NormalColor;
            }

            public void DestroyClean()
            {
                if (IsAnimating)
                {
                    EndUpdate();
                }
            }

            #region Updater

            private void BeginUpdate()
            {
                if (IsAnimating)
                    UiManager.RemoveUpdate(UpdateUI);

                IsAnimating = true;
                UiManager.AddUpdate(UpdateUI);
            }

            private void EndUpdate()
            {
                IsAnimating = false;
                UiManager.RemoveUpdate(UpdateUI);
            }

            #endregion

            public void UpdateUI(float DeltaTime)
            {
                if (!IsAnimating) return;

                Lerp += DeltaTime;

                Owner.animValue = MassMath.FixedSmoothValue(Owner.animValue, HealHp, TransferSpeed * DeltaTime);

                Owner.UpdateFill(false);

                // Uses the same clamped blend as `Heal`, with `TransferColorBlend` as the divisor.
                Owner.Fill.color = Color.Lerp(Owner.NormalColor, TransferColor, Mathf.Abs((Owner.animValue - HealHp) / TransferColorBlend));

                if (Owner.animValue == HealHp)
                {
                    Clear();
                    EndUpdate();
                }
            }
        }

        #endregion

        #region Ui

        /// <summary>
        /// Acts only on a change of state: health above 0 shows the avatar and at or below 0 shows
        /// `Death`. Without a `Death` object nothing changes.
        /// </summary>
        public void RefreshAvatar()
        {
            if (value > 0 && Death && Death.gameObject.activeSelf)
            {
                Death.gameObject.SetActive(false);
                AvatarImg.gameObject.SetActive(true);
            }
            else if (value <= 0 && Death && !Death.gameObject.activeSelf)
            {
                Death.gameObject.SetActive(true);
                AvatarImg.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// A heal or transfer in progress is ended first, so its `UpdateUI` does not keep moving
        /// `animValue` after damage snaps it.
        /// </summary>
        public void AddDamage(float newValue)
        {
            Colapse(HpDamage);
            HpDamage.AddDamageAction(newValue, this);   
        }

        public void TransferHp(float newValue)
        {
            Colapse(HpTransfer);
            HpTransfer.AddTransfer(newValue, this);
        }

        public void HealHp(float newValue)
        {
            Colapse(HpHeal);
            HpHeal.AddHeal(newValue, this);
        }

        /// <summary>
        /// Collapses all three actions. `Clear` also hides `FillRemove` at once, as `SetHP` needs
        /// when it snaps the bar.
        /// </summary>
        private void Colapse(bool Clear)
        {
            HpDamage.Colapse();

            if (Clear)
            {
                HpDamage.Clear();
            }

            HpHeal.Colapse();
            HpTransfer.Colapse();
        }

        /// <summary>
        /// The incoming action is left running so that it can chain, as in `Damage`'s hold-window
        /// case.
        /// </summary>
        private void Colapse(HpBarAction Action)
        {
            if (Action != HpDamage)
                HpDamage.Colapse();

            if (Action != HpHeal)
                HpHeal.Colapse();

            if (Action != HpTransfer)
                HpTransfer.Colapse();
        }

        /// <summary>
        /// A `maxValue` of 0 or less keeps the current maximum, and 100 is the fallback if that is
        /// not positive either. Every action is ended, then `value` and `animValue` snap together
        /// and the bar and avatar redraw.
        /// </summary>
        public void SetHP(float value, float maxValue = 0)
        {
            if (maxValue > 0)
            {
                this.maxValue = maxValue;
            }

            if (this.maxValue <= 0)
            {
                this.maxValue = 100;
            }


            Colapse(true);
            this.value = value;
            animValue = value;

            UpdateFill();
            RefreshAvatar();
        }



        private void UpdateFill(bool IntValue = true)
        {
            // `Mathf.Lerp` clamps, so health above `maxValue` draws at `MaxPixels`.
            float value = Mathf.Lerp(MinPixels, MaxPixels, (animValue / maxValue));

            if (animValue <= 0) value = ZeroPixels;

            // Whole pixels for resting states; the heal and transfer animations pass `false` for
            // fractional widths.
            if (IntValue)
            {
                Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.FloorToInt(value));
            }
            else
            {
                Fill.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, value);
            }
        }

        /// <summary>
        /// Writes only when the alpha differs, or when a positive alpha must re-enable a disabled
        /// image. With `DisableWhenZero`, alpha ≤ 0 disables the `Image`. A null image is ignored.
        /// </summary>
        private static void SetAlpha(Image img, float Alpha, bool DisableWhenZero = true)
        {

            if (img == null) return;
            // Skip none-changes

            HoldColor = img.color;
            if (HoldColor.a != Alpha || (DisableWhenZero && Alpha > 0 && !img.enabled))
            {

                HoldColor.a = Alpha;

                img.color = HoldColor;

                if (DisableWhenZero)
                {
                    if (Alpha <= 0)
                    {
                        img.enabled = false;
                    }
                    else
                    {
                        if (!img.enabled) img.enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Scratch colour shared by every `HeroInfoBar`; it holds a value only during one
        /// `SetAlpha` call.
        /// </summary>
        private static Color HoldColor;

        #endregion

        #endregion
    }
}
