/*
 * Plays hit reactions on a separate animator layer named SpecialHit when the enemy carries certain
 * buffs, and uses the standard hit handling otherwise. Inspector name arrays are turned into hash
 * arrays in InitAnimationNamesHash. InitAnimationParametersHash looks up the layer and turns the
 * feature off if the layer is missing. The hit and guard-hit overrides pick a random clip by
 * knockdown and direction. They prefer the special clips and fall back to the base hit arrays on
 * the normal hit layer.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyOniBrute : GameEnemy
	{
        /// <summary>
        /// Each public name array pairs with the protected hash array under it, filled index for
        /// index in InitAnimationNamesHash.
        /// </summary>
        public string[] SpecialHitFront;
        protected int[] SpecialHitFrontHash;
        public string[] SpecialHitBack;
        protected int[] SpecialHitBackHash;
        public string[] SpecialHitGuardFront;
        protected int[] SpecialHitGuardFrontHash;
        public string[] SpecialHitGuardBack;
        protected int[] SpecialHitGuardBackHash;
        public string[] SpecialHitLandFront;
        protected int[] SpecialHitLandFrontHash;
        public string[] SpecialHitLandBack;
        protected int[] SpecialHitLandBackHash;
        /// <summary>
        /// This is true only when the layer was found and buff 119, 34 or 105 is cached on the buff
        /// component.
        /// </summary>
        public bool IsHiitedBySpecialAttack()
        {
            return isSpecialLayerAvalable && (IsCutHeavyDamage() || IsFireDamage());
        }

        private bool IsCutHeavyDamage()
        {
            return buffComponent.GetBuffCached(119) != null;
        }

        private bool IsFireDamage()
        {
            return buffComponent.GetBuffCached(34) != null || buffComponent.GetBuffCached(105) != null;
        }


		/// <summary>
		/// The layer index stays at -1 until InitAnimationParametersHash runs, and it stays
		/// negative if the animator has no SpecialHit layer.
		/// </summary>
		[HideInInspector]
		public int ANIMATION_SPECIAL_HIT_LAYER = -1;
        public const string ANIMATION_SPECIAL_HIT_LAYER_NAME = "SpecialHit";
        /// <summary>
        /// This starts true and can only be cleared. Once false, every special-hit path is
        /// bypassed.
        /// </summary>
        protected bool isSpecialLayerAvalable = true;
        public override void InitAnimationNamesHash()
        {
            base.InitAnimationNamesHash();
            // Every name array must be assigned. An empty one yields an empty hash array, which
            // makes the hit code fall back to the base clips for that case.
            SpecialHitFrontHash = new int[SpecialHitFront.Length];
            for (int i = 0; i < SpecialHitFront.Length; i++)
            {
                SpecialHitFrontHash[i] = GetAnimatorAnimationNameHash(SpecialHitFront[i]);
            }
            SpecialHitBackHash = new int[SpecialHitBack.Length];
            for (int i = 0; i < SpecialHitBack.Length; i++)
            {
                SpecialHitBackHash[i] = GetAnimatorAnimationNameHash(SpecialHitBack[i]);
            }
            SpecialHitGuardFrontHash = new int[SpecialHitGuardFront.Length];
            for (int i = 0; i < SpecialHitGuardFront.Length; i++)
            {
                SpecialHitGuardFrontHash[i] = GetAnimatorAnimationNameHash(SpecialHitGuardFront[i]);
            }
            SpecialHitGuardBackHash = new int[SpecialHitGuardBack.Length];
            for (int i = 0; i < SpecialHitGuardBack.Length; i++)
            {
                SpecialHitGuardBackHash[i] = GetAnimatorAnimationNameHash(SpecialHitGuardBack[i]);
            }
            SpecialHitLandFrontHash = new int[SpecialHitLandFront.Length];
            for (int i = 0; i < SpecialHitLandFront.Length; i++)
            {
                SpecialHitLandFrontHash[i] = GetAnimatorAnimationNameHash(SpecialHitLandFront[i]);
            }
            SpecialHitLandBackHash = new int[SpecialHitLandBack.Length];
            for (int i = 0; i < SpecialHitLandBack.Length; i++)
            {
                SpecialHitLandBackHash[i] = GetAnimatorAnimationNameHash(SpecialHitLandBack[i]);
            }
        }


        public override void InitAnimationParametersHash()
        {
            base.InitAnimationParametersHash();
            ANIMATION_SPECIAL_HIT_LAYER = GetAnimatorLayerHash(ANIMATION_SPECIAL_HIT_LAYER_NAME);
            // A negative lookup result means the layer is absent. The hit methods then behave
            // exactly like the base class.
            if (ANIMATION_SPECIAL_HIT_LAYER < 0)
            {
                isSpecialLayerAvalable = false;
            }
        }


        public override void StartHitAnimation()
        {
            if (!IsHiitedBySpecialAttack())
            {
                base.StartHitAnimation();
                return;
            }

            // The special path still enters the hit state with a pitch stack of 0 before asking
            // whether the locomotion state allows a hit animation. A refusal therefore skips only
            // the clip, not the state change.
            const int pitchStack = 0;
            StartStateHit(pitchStack);
            if (!locomotionState.CanStartHitAnimation())
            {
                return;
            }
            // When knocked down, the Land clips are used, and KnockdownBack chooses back over
            // front. Standing hits use ForcePositive to choose back over front.
            if (Knockdown())
            {
                if (!KnockdownBack())
                {
                    if (SpecialHitLandFrontHash.Length > 0)
                    {
                        // Random.Range with int arguments excludes the maximum, so a length of 3
                        // picks index 0, 1 or 2. If both the special and the base arrays are
                        // empty, no clip plays.
                        StartAnimationSpecialHitLayer(SpecialHitLandFrontHash[UnityEngine.Random.Range(0, SpecialHitLandFrontHash.Length)], 0.0f, 0.0f);
                    }
                    else if (HitLandFrontHash.Length > 0)
                    {
                        StartAnimationHitLayer(HitLandFrontHash[UnityEngine.Random.Range(0, HitLandFrontHash.Length)], 0.0f, 0.0f);
                    }
                }
                else
                {
                    if (SpecialHitLandBackHash.Length > 0)
                    {
                        StartAnimationSpecialHitLayer(SpecialHitLandBackHash[UnityEngine.Random.Range(0, SpecialHitLandBackHash.Length)], 0.0f, 0.0f);
                    }
                    else if (HitLandBackHash.Length > 0)
                    {
                        StartAnimationHitLayer(HitLandBackHash[UnityEngine.Random.Range(0, HitLandBackHash.Length)], 0.0f, 0.0f);
                    }
                }
            }
            else
            {
                if (!ForcePositive)
                {
                    if (SpecialHitFrontHash.Length > 0)
                    {
                        StartAnimationSpecialHitLayer(SpecialHitFrontHash[UnityEngine.Random.Range(0, SpecialHitFrontHash.Length)], 0.0f, 0.0f);
                    }
                    else if (HitFrontHash.Length > 0)
                    {
                        StartAnimationHitLayer(HitFrontHash[UnityEngine.Random.Range(0, HitFrontHash.Length)], 0.0f, 0.0f);
                    }
                }
                else
                {
                    if (SpecialHitBackHash.Length > 0)
                    {
                        StartAnimationSpecialHitLayer(SpecialHitBackHash[UnityEngine.Random.Range(0, SpecialHitBackHash.Length)], 0.0f, 0.0f);
                    }
                    else if (HitBackHash.Length > 0)
                    {
                        StartAnimationHitLayer(HitBackHash[UnityEngine.Random.Range(0, HitBackHash.Length)], 0.0f, 0.0f);
                    }
                }
            }
        }


        /// <summary>
        /// Unlike StartHitAnimation, this does not call StartStateHit before checking whether a hit
        /// animation may start.
        /// </summary>
        public override void StartGuardHitAnimation()
        {
            if (!IsHiitedBySpecialAttack())
            {
                base.StartGuardHitAnimation();
                return;
            }
            if (!locomotionState.CanStartHitAnimation())
            {
                return;
            }
            if (!ForcePositive)
            {
                if (SpecialHitGuardFrontHash.Length > 0)
                {
                    StartAnimationSpecialHitLayer(SpecialHitGuardFrontHash[UnityEngine.Random.Range(0, SpecialHitGuardFrontHash.Length)], 0.0f, 0.0f);
                }
                else if (HitGuardFrontHash.Length > 0)
                {
                    StartAnimationHitLayer(HitGuardFrontHash[UnityEngine.Random.Range(0, HitGuardFrontHash.Length)], 0.0f, 0.0f);
                }
            }
            else
            {
                if (SpecialHitGuardBackHash.Length > 0)
                {
                    StartAnimationSpecialHitLayer(SpecialHitGuardBackHash[UnityEngine.Random.Range(0, SpecialHitGuardBackHash.Length)], 0.0f, 0.0f);
                }
                else if (HitGuardBackHash.Length > 0)
                {
                    StartAnimationHitLayer(HitGuardBackHash[UnityEngine.Random.Range(0, HitGuardBackHash.Length)], 0.0f, 0.0f);
                }
            }
        }

        /// <summary>
        /// The base call resets the normal hit layer. The special layer gets the same empty clip
        /// only when it exists, so a lingering special reaction is cleared too.
        /// </summary>
        public override void StartHitEmptyAnimation(float CrossfadeDuration = 0.0F, float normalizedTime = 0.0F)
        {
            base.StartHitEmptyAnimation(CrossfadeDuration, normalizedTime);
            if (isSpecialLayerAvalable)
            {
                StartAnimationSpecialHitLayer(GameCharacter.ANIMATION_HIT_EMPTY_HASH, CrossfadeDuration, normalizedTime);
            }
        }

        /// <summary>
        /// Callers in this class reach this only after the layer was found. An outside caller
        /// before that would pass the -1 index.
        /// </summary>
        public void StartAnimationSpecialHitLayer(int animationNameHash, float CrossfadeDuration, float normalizedTime)
        {
            StartLayerAnimation(ANIMATION_SPECIAL_HIT_LAYER, animationNameHash, CrossfadeDuration, normalizedTime);
        }
    }
}
