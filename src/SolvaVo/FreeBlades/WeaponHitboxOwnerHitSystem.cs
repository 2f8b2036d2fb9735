using UnityEngine;
using SolvaVo.Ecs;

namespace SolvaVo.FreeBlades
{    
    /// <summary>
    /// Buffers hits registered during the frame and resolves them in the fixed update, one check
    /// type at a time, in ascending priority.
    /// </summary>
    public class WeaponHitboxOwnerHitSystem : MassComponentSystem
    {
        /// <summary>
        /// Hits beyond this count in one step are dropped without notice.
        /// </summary>
        private const int HIT_ELEMENTS_NUMBER_MAX = 100;
        /// <summary>
        /// Must stay one above the highest CHECK_HIT_ constant so every check type is visited.
        /// </summary>
        private const int CHECK_HIT_NUMBER_MAX = 5;

        public const int CHECK_HIT_ADDITION = 0; //Hits that doesn't interrupt standard hit : ex //effects/ particles etc..
        public const int CHECK_HIT_VALIDATION = 1; //Check if the current hit validate something globaly for both entity
        public const int CHECK_HIT_PARRY = 2; //Can only parry if main hit, validated and is not flipped
        public const int CHECK_HIT_GUARD = 3; //guard, always possible
        public const int CHECK_HIT_STANDARD = 4; //Damages only hurt if guard is off

        //We need a buffer to store hits since some can destroy other hits during this phase + hurt event might create damage event..
        private static HitElements[] hitElements = new HitElements[HIT_ELEMENTS_NUMBER_MAX];
        /// <summary>
        /// Number of live slots at the front of hitElements; slots past it are kept for reuse.
        /// </summary>
        private static int hitElementsNumber = 0;
        
        public class HitElements
        {
            public IWeaponHitTarget owner;
            public WeaponHitbox lastDamageHitbox;

            public HitElements(IWeaponHitTarget owner, WeaponHitbox lastDamageHitbox)
            {
                Set(owner, lastDamageHitbox);
            }

            public void Set(IWeaponHitTarget owner, WeaponHitbox lastDamageHitbox)
            {
                this.owner = owner;
                this.lastDamageHitbox = lastDamageHitbox;
            }

            public void Reset()
            {
                owner = null;
                lastDamageHitbox = null;
            }
        }
        
        public static void Register(IWeaponHitTarget owner, WeaponHitbox lastDamageHitbox)
        {
            // Hits rejected by CanInterract are never buffered.
            if(NetworkObject.CanInterract(owner, lastDamageHitbox) == false)
            {
                return;
            }
            MassGameSystems.Initialize();
            if (hitElementsNumber >= HIT_ELEMENTS_NUMBER_MAX) //We don't check lower because destroy remove invalid elements before..
            {
                return;
            }
            // Slots are allocated once and then overwritten, so registering a hit creates no
            // garbage after warm-up.
            if (hitElements[hitElementsNumber] == null)
            {
                hitElements[hitElementsNumber] = new HitElements(owner, lastDamageHitbox);
            }
            else
            {
                hitElements[hitElementsNumber].Set(owner, lastDamageHitbox);
            }
            hitElementsNumber++;
        }
        
        public override void OnFixedUpdate()
        {
            //Standard damage order should be :
            //ADDITIONAL : Weapon Effect / particles etc.. VFX that do not interrupt hit, goal visual and gameplay effects : ex spike effect, weapon trail, or even heavatar transformation, lightning, environment fire etc..
            //VALIDATE : Like store heal allowed by using the weapon or custom effect on user specific to the weapon, depending if user validate
            //PARRY : allowed to be parried, not stopped, not flipped, but can dodge
            //GUARD : when bodily organs are protected, so limbs / head limit etc..
            //STANDARD : standard damage, when none of the above is triggered

            for (int checkHitType = 0; checkHitType < CHECK_HIT_NUMBER_MAX; checkHitType++)
            {
                // hitElementsNumber is reread on every pass because CheckHit may register new hits
                // or shrink the buffer.
                for (int hitElementId = 0; hitElementId < hitElementsNumber; hitElementId++)
                {
                    // A true result consumes the hit, so later check types never see it; a hit of
                    // type 2 stops it reaching guard and standard.
                    if (hitElements[hitElementId].owner != null && hitElements[hitElementId].lastDamageHitbox != null && hitElements[hitElementId].owner.CheckHit(hitElements[hitElementId].lastDamageHitbox, checkHitType))
                    {
                        // Swap-remove: the last slot is moved into this one and the index stepped
                        // back so the moved hit is checked at this type too; order is not kept.
                        if (hitElementId < hitElementsNumber - 1)
                        {
                            hitElements[hitElementId].owner = hitElements[hitElementsNumber - 1].owner;
                            hitElements[hitElementId].lastDamageHitbox = hitElements[hitElementsNumber - 1].lastDamageHitbox;
                            hitElementId--;
                            hitElementsNumber--;
                        }
                        else
                        {
                            hitElementsNumber--;
                        }
                    }
                }
            }
            // Clearing references keeps the pooled slots from holding targets or hitboxes alive
            // after the step.
            for(int hitElementId = 0; hitElementId < hitElementsNumber; hitElementId++)
            {
                hitElements[hitElementId].Reset();
            }
            hitElementsNumber = 0;
        }
        
    }
}
