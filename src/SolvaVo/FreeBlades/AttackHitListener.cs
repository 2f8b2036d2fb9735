/*
 * Turns combat hits into quest actions. While enabled, the component subscribes to two
 * GameCharacter static events and compares each hit against the entries of its configuration
 * arrays. An entry filters on attacker, target and optionally attack tag, and each entry that
 * passes all three sends its action string to QuestManager.SetAction with true. attackHitConfig
 * serves the hit-target event and attackedHitConfig the hit-damage event, where the attacker and
 * target roles are read from the opposite parameters; hits with no positive damage are ignored.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class AttackHitListener : MonoBehaviour
    {

        #region ConfigClasses & config Enums
        //*******************************
        //****** CONFIG CLASSES & ENUMS
        [Serializable]
        public class AttackHitConfig
        {
            /// <summary>
            /// Chooses which attacker filter applies: Id compares attackerId with Id(), Tag tests
            /// attackerTag on the buff component, and AnyPlayer and AnyEnemy require Faction() to
            /// be Ally or Enemy.
            /// </summary>
            public ObjectType attackerType;
            [AllGameObjectsId]
            public string attackerId;
            [AttackTagId(AttackTagManager.STANDARD_TAG_CATEGORY)]
            public int attackerTag;
            /// <summary>
            /// With Tag, the hit passes only if the attacking character's attack carries attackTag;
            /// with Any, the attack is not checked.
            /// </summary>
            public AttackType attackType;
            [AttackTagId(AttackTagManager.ATTACK_TAG_CATEGORY)]
            public int attackTag;
            public ObjectType targetType;
            [AllGameObjectsId]
            public string targetId;
            [AttackTagId(AttackTagManager.STANDARD_TAG_CATEGORY)]
            public int targetTag;
            /// <summary>
            /// The quest action set to true for each hit that matches this entry.
            /// </summary>
            public string action;

            
            /// <summary>
            /// Each of these helpers returns true when its paired field is ignored by the matching
            /// code for the chosen type; for example, attackerId is ignored whenever attackerType
            /// is not Id.
            /// </summary>
            public bool InvisibleAttackerId()
            {
                return attackerType != ObjectType.Id;
            }
            public bool InvisibleAttackerTag()
            {
                return attackerType != ObjectType.Tag;
            }
            public bool InvisibleAttackType()
            {
                return attackType != AttackType.Tag;
            }
            public bool InvisibleTargetId()
            {
                return targetType != ObjectType.Id;
            }
            public bool InvisibleTargetTag()
            {
                return targetType != ObjectType.Tag;
            }
        }
        public enum ObjectType
        {
            Id,
            Tag,
            AnyPlayer,
            AnyEnemy
        }
        public enum AttackType
        {
            Tag,
            Any,
        }

        //*******************************
        #endregion

        #region Settings
        //*******************************
        //****** CONFIG SETTINGS
        [Tooltip("lista kto (attacker, GameCharacter) zadał hita komu (target): atakującym jest GameCharacter")]
        public AttackHitConfig[] attackHitConfig = new AttackHitConfig[0];
        /// <summary>
        /// In GameCharacterActionHitDamage, the attacker fields of these entries are matched
        /// against Target and the target fields against gameCharacter.
        /// </summary>
        [Tooltip("lista kto (attacker) zadał hita komu (target, GameCharacter): atakowanym jest GameCharacter")]
        public AttackHitConfig[] attackedHitConfig = new AttackHitConfig[0];
        //*******************************
        #endregion

        #region Mono & Updates
        //*******************************
        //****** UNITY TRIGERS

        private void OnEnable()
        {
            // Subscribing on enable and unsubscribing on disable means a disabled component stops
            // receiving hits.
            AddListeners();
        }
        private void OnDisable()
        {
            RemoveListeners();
        }

        //****** UNITY TRIGERS
        //*******************************
        #endregion

        #region Internal Methods
        //*******************************
        //****** LISTENERS

        private void AddListeners()
        {
            // Subscribes only to events whose array has entries, so if an array was empty at
            // enable, entries added to it later take effect only after the component is enabled
            // again.
            if (attackHitConfig.Length > 0)
            {
                GameCharacter.RegisterGameCharacterActionHitTarget(GameCharacterActionHitTarget);
            }
            if (attackedHitConfig.Length > 0)
            {
                GameCharacter.RegisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
            }
        }
        private void RemoveListeners()
        {
            // Unsubscribes from both events, whichever ones were actually registered.
            GameCharacter.UnregisterGameCharacterActionHitTarget(GameCharacterActionHitTarget);
            GameCharacter.UnregisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
        }

        /// <summary>
        /// Called when gameCharacter hits Target. Entries are matched independently, so a single
        /// hit can set several actions.
        /// </summary>
        private void GameCharacterActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            if (damage <= 0f)
                return;

            // Looked up once per hit; when Target has no IInitializer, any entry with targetType
            // Id fails.
            IInitializer initializer = Target.buffComponent.GetComponent<IInitializer>();
            

            for (int i = 0, len = attackHitConfig.Length; i < len; i++)
            {
                // A continue inside these switches skips to the next config entry, so an entry
                // sets its action only when attacker, target and attack type all pass. For
                // example, attackerType AnyPlayer, targetType Tag with tag 3 and attackType Any
                // matches an Ally hitting a target tagged 3.
                switch (attackHitConfig[i].attackerType)
                {
                    case ObjectType.Id:
                        if (gameCharacter.Id() != attackHitConfig[i].attackerId)
                            continue;
                        break;
                    case ObjectType.Tag:
                        if (!gameCharacter.buffComponent.WithTag(attackHitConfig[i].attackerTag))
                            continue;
                        break;
                    case ObjectType.AnyPlayer:
                        if (gameCharacter.Faction() != GameCharacter.PlayerMood.Ally)
                            continue;
                        break;
                    case ObjectType.AnyEnemy:
                        if (gameCharacter.Faction() != GameCharacter.PlayerMood.Enemy)
                            continue;
                        break;
                }

                switch (attackHitConfig[i].targetType)
                {
                    case ObjectType.Id:
                        if (initializer == null || initializer.Id() != attackHitConfig[i].targetId)
                            continue;
                        break;
                    case ObjectType.Tag:
                        if (!Target.buffComponent.WithTag(attackHitConfig[i].targetTag))
                            continue;
                        break;
                    case ObjectType.AnyPlayer:
                        if (Target.Faction() != GameCharacter.PlayerMood.Ally)
                            continue;
                        break;
                    case ObjectType.AnyEnemy:
                        if (Target.Faction() != GameCharacter.PlayerMood.Enemy)
                            continue;
                        break;
                }

                switch (attackHitConfig[i].attackType)
                {
                    case AttackType.Tag:
                        // The attack tag is checked on the attacking gameCharacter.
                        if (!gameCharacter.IsAttackWithTag((int)attackHitConfig[i].attackTag))
                            continue; //sprawdzenie tagu ataku
                        break;
                    case AttackType.Any:
                        break;
                }

                QuestManager.SetAction(attackHitConfig[i].action, true);
            }
        }


        /// <summary>
        /// Informacja, że konkretny gameCharacter zadał konkretny obrażenia nad Target (o których wie poprzez hitboxa)
        /// </summary>
        /// <param name="gameCharacter"> GameCharacter który wyrządził</param>
        /// <param name="Target"> Obiekt który otrzymał obrażenie</param>
        /// <param name="lastDamageHitbox"> Hitbox z którego zadane zostały obrażenia</param>
        /// <param name="damage"> Wartość obrażeń</param>
        private void GameCharacterActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, WeaponHitbox lastDamageHitbox, float damage)
        {
            if (damage <= 0f)
                return;

            // When Target has no IInitializer, any entry with attackerType Id fails.
            IInitializer initializer = Target.buffComponent.GetComponent<IInitializer>();
            

            for (int i = 0, len = attackedHitConfig.Length; i < len; i++)
            {
                switch (attackedHitConfig[i].attackerType)
                {
                    case ObjectType.Id:
                        if (initializer == null ||initializer.Id() != attackedHitConfig[i].attackerId)
                            continue;
                        break;
                    case ObjectType.Tag:
                        if (!Target.buffComponent.WithTag(attackedHitConfig[i].attackerTag))
                            continue;
                        break;
                    case ObjectType.AnyPlayer:
                        if (Target.Faction() != GameCharacter.PlayerMood.Ally)
                            continue;
                        break;
                    case ObjectType.AnyEnemy:
                        if (Target.Faction() != GameCharacter.PlayerMood.Enemy)
                            continue;
                        break;
                }

                switch (attackedHitConfig[i].targetType)
                {
                    case ObjectType.Id:
                        if (gameCharacter.Id() != attackedHitConfig[i].targetId)
                            continue;
                        break;
                    case ObjectType.Tag:
                        if (!gameCharacter.buffComponent.WithTag(attackedHitConfig[i].targetTag))
                            continue;
                        break;
                    case ObjectType.AnyPlayer:
                        if (gameCharacter.Faction() != GameCharacter.PlayerMood.Ally)
                            continue;
                        break;
                    case ObjectType.AnyEnemy:
                        if (gameCharacter.Faction() != GameCharacter.PlayerMood.Enemy)
                            continue;
                        break;
                }

                switch (attackedHitConfig[i].attackType)
                {
                    case AttackType.Tag:
                        // The attack tag is read from a GameCharacter found on Target's buff
                        // component; if there is none, an entry with attackType Tag fails.
                        GameCharacter gC = Target.buffComponent.GetComponent<GameCharacter>();
                        if (gC == null || !gC.IsAttackWithTag((int)attackedHitConfig[i].attackTag))
                            continue; //sprawdzenie tagu ataku
                        break;
                    case AttackType.Any:
                        break;
                }

                
                // Reached only when all three filters passed for this entry; the remaining entries
                // are still checked.
                QuestManager.SetAction(attackedHitConfig[i].action, true);
            }
        }

        //****** LISTENERS
        //*******************************
        #endregion

    }
}
