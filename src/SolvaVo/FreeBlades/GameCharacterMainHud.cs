/*
 * Binds one character's HUD panel (HeroInfo bar and optional combo text) to an ITargetable and,
 * separately, to a player's score source. SetGameCharacter subscribes to the targetable's health
 * and removal callbacks, plus evade/stagger when the targetable is a GameCharacter.
 * RegisterPlayerInput subscribes to score, rage and combo updates on the player's gamePlayerScore.
 * Each callback turns its values into HeroInfo calls. Teardown goes through ClearBeforeRemove,
 * which drops these subscriptions; the removal callback also destroys the GameObject, and
 * isDestroyed keeps that from running once OnDestroy has begun.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public class GameCharacterMainHud : MonoBehaviour
    {
        private RectTransform rectTransform_;
        private RectTransform rectTransform
        {
            get
            {
                if(rectTransform_ == null)
                {
                    rectTransform_ = GetComponent<RectTransform>();
                }
                return rectTransform_;
            }
        }

        public global::SolvaVo.FreeBlades.UI.HeroInfoBar HeroInfo;
        public global::SolvaVo.FreeBlades.UI.UiComboText ComboText;





        protected ITargetable targetable;
        public GameCharacter GameCharacter { get
            {
                return gameCharacter;
            }
        }
        public ITargetable Targetable { get
            {
                return targetable;
            }
        }
        protected GameCharacter gameCharacter;



        /// <summary>
        /// Last health value pushed to HeroInfo; RefreshHealthBar compares against it to skip
        /// repeats and to tell damage from healing.
        /// </summary>
        private float health;



        private GameInputManager.PlayerInput playerInput;


        /// <summary>
        /// Set in OnDestroy so a late removal callback returns early instead of tearing down and
        /// destroying the object a second time.
        /// </summary>
        private bool isDestroyed = false;









        public void SetName(string name)
        {
            HeroInfo.SetName(name);
        }



        /// <summary>
        /// Registers the callbacks first, then seeds the panel: cached health, player identity and
        /// avatars, HP bar, and sibling order by id.
        /// </summary>
        public virtual void SetGameCharacter(ITargetable targetable, string name, int id, RectTransform parentTransform)
        {
            this.targetable = targetable;
            targetable.RegisterActionSetHealth(ActionSetHealth);
            targetable.RegisterActionRemoveCurrentTargetable(ActionRemoveCurrentTargetable);


            // Caching the current hp here means a later health callback carrying the same value is
            // ignored by RefreshHealthBar.
            health = targetable.GetHp();
            HeroInfo.SetPlayer(name, id, targetable.GetUiAvatar(), targetable.GetUiAvatarInactive(), 0, 0);

            // The as cast gives null for targetables that are not a GameCharacter, which skips
            // evade tracking and the dash material.
            gameCharacter = targetable as GameCharacter;
            if(gameCharacter != null)
            {
                gameCharacter.RegisterActionSetEvadeStagger(ActionSetStaggerEvade);



                // The dash material is picked by player id only when it indexes the array, e.g. id
                // 2 with four materials uses PlayerDashMaterials[2], while id -1 or 4 leaves the
                // shader untouched.
                if(id >= 0 && id < HeroInfo.PlayerDashMaterials.Length)
                {
                    gameCharacter.SkinCuter.GetComponent<DashShader>().SetMat(HeroInfo.PlayerDashMaterials[id]);
                }
            }




            HeroInfo.SetHP(targetable.GetHp(), targetable.GetMaxHp());

            // Using the id as sibling index orders the info bars under their parent by player id.
            HeroInfo.transform.SetSiblingIndex(id);



            if(ComboText != null)
            {
                ComboText.Reset();
            }
        }




        public GameInputManager.PlayerInput PlayerInput()
        {
            return playerInput;
        }
        public void RegisterPlayerInput(GameInputManager.PlayerInput playerInput)
        {
            this.playerInput = playerInput;
            RegisterPlayerInputListeners();
        }
        public void UnregisterPlayerInput(GameInputManager.PlayerInput playerInput)
        {
            // Must run before the reference is cleared, because listener removal reads
            // this.playerInput.
            UnregisterPlayerInputListeners();
            this.playerInput = null;
        }
        private void RegisterPlayerInputListeners()
        {
            if(this.playerInput != null)
            {
                this.playerInput.gamePlayerScore.RegisterActionSetScore(ActionSetScore);
                this.playerInput.gamePlayerScore.RegisterActionSetRage(ActionSetRage);
                // The combo listener is attached only when ComboText exists, since
                // ActionSetComboCounter calls ComboText directly; the unregister path checks the
                // same condition.
                if (ComboText != null)
                    this.playerInput.gamePlayerScore.RegisterActionSetComboCounter(ActionSetComboCounter);
                // The null-conditional calls tolerate panels that lack the buffs or style child
                // components.
                base.gameObject.GetComponentInChildren<SolvaVo.FreeBlades.UI.HeroInfoBuffs>()?.DoOnEnable();
                base.gameObject.GetComponentInChildren<SolvaVo.FreeBlades.UI.HeroInfoStyle>()?.DoOnEnable();
            }
        }
        private void UnregisterPlayerInputListeners()
        {
            if(this.playerInput != null)
            {
                this.playerInput.gamePlayerScore.UnregisterActionSetScore(ActionSetScore);
                this.playerInput.gamePlayerScore.UnregisterActionSetRage(ActionSetRage);
                if (ComboText != null)
                    this.playerInput.gamePlayerScore.UnregisterActionSetComboCounter(ActionSetComboCounter);
            }
        }




        void OnDestroy()
        {
            isDestroyed = true;
            ClearBeforeRemove();
        }

        /// <summary>
        /// Can be called more than once: player-input removal does nothing when no input is stored,
        /// and targetable callbacks are removed only while GameManager.IsValid accepts the
        /// targetable.
        /// </summary>
        public virtual void ClearBeforeRemove()
        {
            UnregisterPlayerInput(playerInput);
            if(GameManager.IsValid(targetable))
            {
                targetable.UnregisterActionSetHealth(ActionSetHealth);
                targetable.UnregisterActionRemoveCurrentTargetable(ActionRemoveCurrentTargetable);
            }
            if(gameCharacter != null)
            {
                gameCharacter.UnregisterActionSetEvadeStagger(ActionSetStaggerEvade);
            }
        }



        private void ActionSetHealth(float _health, HpChangeTypes HpChangeType)
        {
            if (_health <= 0)
            {
                RefreshHealthBar(_health, HpChangeType);
            }
            else
            {
                RefreshHealthBar(_health, HpChangeType);
            }
        }

        private void ActionRemoveCurrentTargetable()
        {
            if(isDestroyed)
            {
                return;
            }

            // Unity's overloaded equality makes this true for a destroyed component that a stale
            // delegate still references.
            if (this == null || this.gameObject == null)
            {
                return;
            }

            ClearBeforeRemove();
            UnityEngine.Object.Destroy(this.gameObject);

        }



        private void ActionSetStaggerEvade(float StaggerEvade)
        {
            if(gameCharacter != null)
            {
                // Evade is shown as a fraction of the cooldown, e.g. StaggerEvade 1.5 with
                // Evade_Cooldown 3 gives 0.5.
                HeroInfo.SetEvade((StaggerEvade / gameCharacter.Evade_Cooldown));
            }
        }
        private void ActionSetScore(int score)
        {
            HeroInfo.SetScore(score, true);
        }
        /// <summary>
        /// Forwards the raw values to the character and shows the rage fraction, e.g. rage 30 of
        /// rageMax 120 gives 0.25.
        /// </summary>
        private void ActionSetRage(float previousRage, float rage, float rageMax)
        {
            if(gameCharacter != null)
            {
                gameCharacter.ActionSetRage(previousRage, rage, rageMax);
            }
            HeroInfo.SetRage(rage / rageMax);
        }
        private void ActionSetComboCounter(int comboCounter, float comboTimer, float comboTimerMax)
        {
            // A positive count shows the combo and checks combo achievements; zero or below clears
            // the combo text.
            if(comboCounter > 0)
            {
                AchievementsManager.UnlockAchievementCombo(comboCounter, GameCharacter);
                ComboText.ShowCombo(comboCounter, comboTimer, comboTimerMax);
            }
            else
            {
                ComboText.Reset();
            }
        }

        private void RefreshDebugText(float _health, float _healthChange)
        {
        }

        /// <summary>
        /// An unchanged value returns early; Reset and Transfer are checked before direction, so a
        /// drop from 80 to 60 calls AddDamage(60) and a rise calls HealHp.
        /// </summary>
        private void RefreshHealthBar(float _health, HpChangeTypes HpChangeType)
        {
            if(health == _health)
            {
                return;
            }

            if (HpChangeType == HpChangeTypes.Reset)
            {
                HeroInfo.SetHP(_health, 0);
            }
            else if (HpChangeType == HpChangeTypes.Transfer)
            {
                HeroInfo.TransferHp(_health);
            }
            else if (health > _health)
            {
                HeroInfo.AddDamage(_health);
            }
            else
            {
                HeroInfo.HealHp(_health);
            }



            // Stored only after the branch choice, so the comparison above always sees the
            // previous value.
            health = _health;
        }



    }
}
