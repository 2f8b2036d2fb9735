/*
 * The base class for every collectable giver buff. Once per start it decides whether a collectable
 * may appear, and on the first spawn trigger after that it creates the collectables and loads
 * them. DoStart rolls the spawn flag from the subclass's probability slot, and SetApplyCache
 * registers the buff for five trigger types. On any of these triggers, ApplyBuffs clears the flag
 * and asks the collectable config how many uses to hand out. It then splits those uses over one or
 * more spawned collectables and calls the subclass's AddBuffToCollectable for each one. The flag
 * links the two steps, so a trigger spawns only after a successful roll.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class Buff_CollectableGiver : BuffRun
    {
        /// <summary>
        /// Subclasses return slot indices into their own arrays, so this class can read and write
        /// the flag and the probability without knowing their layout.
        /// </summary>
        public abstract int FinisherCollectableSpawnEnabledBoolParameterId();

        public abstract int FinisherCollectableProbabilityFloatParameterId();

        public abstract int FinisherUseNumber(BuffElement buff);

        public abstract FXManager.CollectablesTypes CollectableType();

        public abstract void AddBuffToCollectable(BuffElement buff, BuffComponent target, IBuffTarget owner, ICollectable collectable, int currentUseNumber);

        public override void DoStart(BuffElement buff, IBuffTarget target)
        {
            // A probability of 0 never sets the flag, because the roll cannot be below 0. A
            // probability of 0.25 sets it on roughly a quarter of starts.
            buff.b[FinisherCollectableSpawnEnabledBoolParameterId()] = (UnityEngine.Random.Range(0f, 1f) < buff.f[FinisherCollectableProbabilityFloatParameterId()]);
        }

        /// <summary>
        /// Returning -1 keeps this buff out of the single-type apply registration; SetApplyCache
        /// below registers it for several types instead.
        /// </summary>
        internal override int ApplyParameterType()
        {
            return -1;
        }

        public override void SetApplyCache(BuffElementArray buffArray, BuffElement buff, int element)
        {
            buffArray.AddApplyParameterCache((int)CollectableGiverApplyParameterType.CreateCollectable, element);
            buffArray.AddApplyParameterCache((int)CollectableGiverApplyParameterType.CheckSpawnConditionStandard, element);

            buffArray.AddApplyParameterCache((int)CollectableGiverApplyParameterType.CheckSpawnConditionDamage, element);
            buffArray.AddApplyParameterCache((int)CollectableGiverApplyParameterType.CheckSpawnConditionBloodlust, element);
            buffArray.AddApplyParameterCache((int)CollectableGiverApplyParameterType.CheckSpawnConditionProvoked, element);
        }

        public override void ApplyBuffs(BuffElement buff, int parameterType, BuffComponent target, IBuffTarget owner, int depth)
        {
            switch (parameterType)
            {
            case (int)CollectableGiverApplyParameterType.CreateCollectable:
            case (int)CollectableGiverApplyParameterType.CheckSpawnConditionStandard:
            case (int)CollectableGiverApplyParameterType.CheckSpawnConditionDamage:
            case (int)CollectableGiverApplyParameterType.CheckSpawnConditionBloodlust:
            case (int)CollectableGiverApplyParameterType.CheckSpawnConditionProvoked:
            // All five triggers share one branch. Which trigger fired reaches GetUseNumberMax only
            // through the flags passed below.
            if (buff.b[FinisherCollectableSpawnEnabledBoolParameterId()])
            {
                // The flag is cleared before spawning, so later triggers during this start do
                // nothing, even if the owner is not a spawner.
                buff.b[FinisherCollectableSpawnEnabledBoolParameterId()] = false;

                ICollectableSpawner strikeableBody = owner as ICollectableSpawner;
                if (strikeableBody != null)
                {
                    CollectableInstanceConfig config = FXManager.GetCollectableData(CollectableType());
                    // The use number from the subclass, the kind of trigger and the owner's
                    // provoked state together give the total number of uses to hand out.
                    int number = config.GetUseNumberMax(FinisherUseNumber(buff),
                        (parameterType == (int)CollectableGiverApplyParameterType.CreateCollectable),
                    	(parameterType == (int)CollectableGiverApplyParameterType.CheckSpawnConditionStandard),
                        (parameterType == (int)CollectableGiverApplyParameterType.CheckSpawnConditionDamage),
                        (parameterType == (int)CollectableGiverApplyParameterType.CheckSpawnConditionBloodlust),
                        (parameterType == (int)CollectableGiverApplyParameterType.CheckSpawnConditionProvoked),
                        strikeableBody.IsCollectableProvoked());
                    int baseUse = 0;
                    int baseNumber = 0;
                    // A number of -100 or less skips the split: it is kept as a single collectable
                    // that carries that value unchanged.
                    if (number <= -100)
                    {
                        baseUse = -100;
                        baseNumber = 1;
                    }
                    else
                    {
                        config.SetSpawnUse(out baseUse, out baseNumber, number);
                    }
                    int use;
                    // remainder is the number of uses left over after the even shares. For
                    // example, if SetSpawnUse gives baseUse 2 and baseNumber 3 for number 7,
                    // remainder is 1 and the collectables get 3, 2 and 2 uses.
                    int remainder = number - (baseNumber * baseUse);
                    for (int iUse=0;iUse<baseNumber;iUse++)
                    {
                        // A null spawn is skipped without using up remainder, so the extra uses go
                        // to the next collectables that do spawn.
                        ICollectable collectable = FXManager.SpawnCollectable(CollectableType());
                        if (collectable != null)
                        {
                            if ((baseUse > -100) && (remainder > 0))
                            {
                                use = baseUse + 1;
                                remainder -= 1;
                            }
                            else
                            {
                                use = baseUse;
                            }
                            Vector3 position = strikeableBody.GetCollectableSpawnPosition();
                            collectable.InitCollectable(position, config);
                            collectable.SetSize(config.GetSize(use));
                            // The object is spawned over the network before its buff is added and
                            // before StartCollectable runs. AddBuffToCollectable then replicates
                            // the buff.
                            FreeBladesNetworkPlayer.SpawnGameObject(collectable.buffComponent.gameObject);
                            AddBuffToCollectable(buff, target, owner, collectable, use);
                            collectable.StartCollectable();
                        }
                    }
                }
            }
            break;
            }
        }
    }
}
