/*
 * Shows one buff's use count as a row of stack images, in which filled stacks are shown and the
 * top one is partly filled. `AddBuffUpdateUseCount` turns the old and new counts into stack counts
 * and percents through `BuffConfig`. It then applies show, hide, added or percent steps at once,
 * or queues them as `ActionItem`s. `DoUpdate` works the queue one action at a time: a started
 * action sets `actionQueueRunning` to a check that clears itself when the stack's cutscene ends,
 * and the next call starts the following item. `currentActionParameter` and `currentActionPercent`
 * pass the stack index and fill from each action to the methods it calls. `CopyLine` takes over
 * another line's state and queues a move cutscene.
 */
using System;
using System.Collections.Generic;
using BrataDor.Utils;
using UnityEngine;

namespace SolvaVo.FreeBlades.UI
{
    public class HeroInfoBuffLine : MonoBehaviour
    {
        /// <summary>
        /// Order matters: stack 0 is filled first, and higher indices are shown later and hidden
        /// first. `CopyLine` pairs these by index with the source's array.
        /// </summary>
        [SerializeField]
        private HeroInfoBuffStack[] buffStacks;
        [Tooltip("Root dla poruszania stackami")]
        [SerializeField]
        private RectTransform stacksRootRectTransform;
        [Tooltip("Cutscenka do poruszania linii")]
        [SerializeField]
        private CutsceneBase moveLineCutscene;

        /// <summary>
        /// `None` marks an unused line: `DoUpdate` does nothing, and the next
        /// `AddBuffUpdateUseCount` adopts the incoming type and config.
        /// </summary>
        [NonSerialized]
        public BuffType buffType = BuffType.None;

        public enum BuffType
        {
            None,
            ElectrifiedWeapon,
            EvadeGrenade,
            Fortify,
            Haste,
            Overcharge
        }

        /// <summary>
        /// Holds the non-immediate steps; `DoUpdate` runs them in insertion order.
        /// </summary>
        private ActionQueueBuff actionQueue = new ActionQueueBuff();
        /// <summary>
        /// The use count that the applied and queued steps end at. Each request is measured against
        /// it, so equal counts return early.
        /// </summary>
        private int currentUseCountTarget;

        /// <summary>
        /// Drops queued steps and stops the move cutscene. It also removes any offset `CopyLine`
        /// gave the stacks root and resets every stack.
        /// </summary>
        public void ResetData()
        {
            actionQueue.Clear();
            currentUseCountTarget = 0;
            buffType = BuffType.None;
            CutsceneBase.StopCutscene(moveLineCutscene);

            stacksRootRectTransform.anchoredPosition = Vector2.zero;

            for (int i = 0, n = buffStacks.Length; i < n; i++)
            {
                buffStacks[i].ResetData();
            }
        }

        #region Wywołanie z buff manager

        /// <summary>
        /// Three cases by visible stack count. Equal counts get an added effect when full and
        /// rising, or a percent change otherwise. More stacks are shown one by one, and fewer
        /// stacks are hidden from the top, then the new top is re-filled or the line is disabled at
        /// 0. With `immediate`, each step runs now; otherwise it is queued.
        /// </summary>
        public void AddBuffUpdateUseCount(HeroInfoBuffs.BuffConfig buffConfig, BuffType buffType, int useCount, bool immediate)
        {
            if (currentUseCountTarget == useCount)
            {
                return;
            }

            //  ustawiamy typ bufia jezeli do tej pory nie istniał
            if (this.buffType == BuffType.None)
            {
                this.buffType = buffType;
                SetBuffConfig(buffConfig);
            }

            var stackTotalCount = buffStacks.Length;
            var beginStackCount = buffConfig.GetStackCount(currentUseCountTarget, stackTotalCount);
            var endStackCount = buffConfig.GetStackCount(useCount, stackTotalCount);
            var beginPercent = buffConfig.GetStackPercent(currentUseCountTarget, stackTotalCount);
            var percent = buffConfig.GetStackPercent(useCount, stackTotalCount);


            //  zgadza się ilość stacka lub wszystkie stacki są wypełnione
            //  sprawdzamy czy tylko procent innny
            if (beginStackCount == endStackCount)
            {
                //  stacki są wypełnione
                if (endStackCount == stackTotalCount)
                {
                    // A falling count that still fills every stack changes nothing visible.
                    if (useCount > currentUseCountTarget)
                    {
                        if (immediate)
                        {
                            currentActionParameter = stackTotalCount - 1;
                            currentActionPercent = 1.0f;
                            StartBuffStackAddedCutscene(immediate);
                        }
                        else
                        {
                            actionQueue.AddLast(new ActionItem()
                            {
                                action = (parameter, percent) =>
                                {
                                    currentActionParameter = parameter;
                                    currentActionPercent = percent;
                                    StartBuffStackAddedCutscene(immediate);
                                    actionQueueRunning = UpdateBuffStackAddedCutscene;
                                },
                                parameter = stackTotalCount - 1,
                                percent = 1.0f
                            });
                        }
                    }
                }
                //  stacki nie są wypełnione
                else
                {
                    //  zmiana procentu
                    if (beginPercent != percent)
                    {
                        // The top visible stack is at index count − 1.
                        ChangeStackPercent(endStackCount - 1, percent, immediate);
                    }
                }

            }
            //  jest inna liczba stacków (wcześniej i jest większa wartość)
            else if (endStackCount > beginStackCount)
            {
                // For example, going from 1 to 3 shows stacks 1 and 2 in order: stack 1 at 1.0 and
                // stack 2 at the new percent. Each show also sets every lower stack to 1.0.
                for (var i = beginStackCount; i <= endStackCount - 1; i++)
                {
                    if (immediate)
                    {
                        currentActionParameter = i;
                        currentActionPercent = i < endStackCount - 1 ? 1.0f : percent;
                        StartBuffStackShowCutscene(immediate);
                    }
                    else
                    {
                        actionQueue.AddLast(new ActionItem()
                        {
                            action = (parameter, percent) =>
                            {
                                currentActionParameter = parameter;
                                currentActionPercent = percent;
                                StartBuffStackShowCutscene(immediate);
                                actionQueueRunning = UpdateBuffStackShowCutscene;
                            },
                            parameter = i,
                            percent = i < endStackCount - 1 ? 1.0f : percent
                        });
                    }
                }
            }
            //  jest inna liczba stacków (wcześniej i jest mniejsza wartość)
            else
            {
                // Hides from the top down; for example, going from 3 to 1 hides stack 2 and then
                // stack 1, so stack 0 remains.
                for (int i = beginStackCount - 1; i >= endStackCount; i--)
                {
                    if (immediate)
                    {
                        currentActionParameter = i;
                        currentActionPercent = i > beginStackCount - 1 ? 1.0f : percent; ;
                        StartBuffStackHideCutscene(immediate);
                    }
                    else
                    {
                        actionQueue.AddLast(new ActionItem()
                        {
                            action = (parameter, percent) =>
                            {
                                currentActionParameter = parameter;
                                currentActionPercent = percent;
                                StartBuffStackHideCutscene(immediate);
                                actionQueueRunning = UpdateBuffStackHideCutscene;
                            },
                            parameter = i,
                            percent = i > beginStackCount - 1 ? 1.0f : percent
                        });
                    }
                }

                //  pozostały górny stack dostaje nowy procent
                if (endStackCount > 0)
                {
                    // Queued after the hides, so the top stack is re-filled once they finish.
                    ChangeStackPercent(endStackCount - 1, percent, immediate);
                }

                //  po wyłączeniu buffa linię tą wyłączamy
                if (endStackCount == 0)
                {
                    // The queued disable runs after the hides. `DisableLine` hides the line only
                    // if nothing was queued behind it by then.
                    if (immediate)
                    {
                        currentActionParameter = 0;
                        currentActionPercent = 0.0f;
                        DisableLine(immediate);
                    }
                    else
                    {
                        actionQueue.AddLast(new ActionItem()
                        {
                            action = (parameter, percent) =>
                            {
                                currentActionParameter = parameter;
                                currentActionPercent = percent;
                                DisableLine(immediate);
                                actionQueueRunning = null;
                            },
                            parameter = 0,
                            percent = 0.0f
                        });
                    }

                }
            }
            currentUseCountTarget = useCount;
        }

        /// <summary>
        /// Activates the line and gives every stack the buff's colours.
        /// </summary>
        public void SetBuffConfig(HeroInfoBuffs.BuffConfig buffConfig)
        {
            MassUtils.SetActive(gameObject, true);

            for (int i = 0, n = buffStacks.Length; i < n; i++)
            {
                buffStacks[i].SetBuffConfig(buffConfig);
            }
        }

        /// <summary>
        /// Setting `None` also makes `DoUpdate` skip the queue until a new buff type is set.
        /// </summary>
        private void DisableLine(bool immediate)
        {
            //  najpierw kolejka musi być opróżniona
            if (actionQueue.IsEmpty() || immediate)
            {
                //  ustawiamy None żeby buff stacki zapamiętały na nowo config dostępny w menadżerze
                buffType = BuffType.None;
                MassUtils.SetActive(gameObject, false);
            }
        }

        /// <summary>
        /// Dla buff stacków
        /// </summary>
        /// <param name="immediate"></param>
        private void StartBuffStackShowCutscene(bool immediate)
        {
            // Stacks below the one being shown are forced to full.
            for (int i = 0; i < currentActionParameter; i++)
            {
                buffStacks[i].ChangePercent(immediate, 1.0f);
            }

            buffStacks[currentActionParameter].StartShow(immediate, currentActionPercent);
        }

        /// <summary>
        /// Polled each `DoUpdate`; clearing `actionQueueRunning` frees the queue for its next item.
        /// </summary>
        private void UpdateBuffStackShowCutscene(float time)
        {
            if (buffStacks[currentActionParameter].IsShowFinished())
            {
                actionQueueRunning = null;
            }
        }

        /// <summary>
        /// dla buff stacków
        /// </summary>
        /// <param name="immediate"></param>
        private void StartBuffStackChangePercent(bool immediate)
        {
            // The percent change finishes at once, so its queued action leaves
            // `actionQueueRunning` null.
            buffStacks[currentActionParameter].ChangePercent(immediate, currentActionPercent);
        }

        /// <summary>
        /// Gives the stack the new percent, at once or in its turn in the action queue.
        /// </summary>
        private void ChangeStackPercent(int stack, float percent, bool immediate)
        {
            if (immediate)
            {
                currentActionParameter = stack;
                currentActionPercent = percent;
                StartBuffStackChangePercent(immediate);
            }
            else
            {
                actionQueue.AddLast(new ActionItem()
                {
                    action = (parameter, percent) =>
                    {
                        currentActionParameter = parameter;
                        currentActionPercent = percent;
                        StartBuffStackChangePercent(immediate);
                        actionQueueRunning = null;
                    },
                    parameter = stack,
                    percent = percent
                });
            }
        }

        /// <summary>
        /// dla buff stacków
        /// </summary>
        /// <param name="immediate"></param>
        private void StartBuffStackHideCutscene(bool immediate)
        {
            // Polled afterwards by `UpdateBuffStackHideCutscene`.
            buffStacks[currentActionParameter].StartHide(immediate);
        }

        private void UpdateBuffStackHideCutscene(float time)
        {
            if (buffStacks[currentActionParameter].IsHideFinished())
            {
                actionQueueRunning = null;
            }
        }

        /// <summary>
        /// dla buff stacków
        /// </summary>
        /// <param name="immediate"></param>
        private void StartBuffStackAddedCutscene(bool immediate)
        {
            // Polled afterwards by `UpdateBuffStackAddedCutscene`.
            buffStacks[currentActionParameter].StartAdded(immediate);
        }

        private void UpdateBuffStackAddedCutscene(float time)
        {
            if (buffStacks[currentActionParameter].IsAddedFinished())
            {
                actionQueueRunning = null;
            }
        }



        private void StartMoveLineCutscene()
        {
            // Plays on this line's object after `CopyLine` offset the stacks root.
            CutsceneBase.StartCutscene(moveLineCutscene, gameObject);
        }

        private void UpdateMoveLineCutscene(float time)
        {
            if (CutsceneBase.IsCutsceneFinished(moveLineCutscene))
            {
                actionQueueRunning = null;
            }
        }
        #endregion

        #region Buff Manager interfejs

        /// <summary>
        /// Only the queue is checked: `true` once every queued step has been started.
        /// </summary>
        public bool CanChangeLine()
        {
            // pozwalamy na zmianę typu pasa buffów tylko wtedy gdy wszystkie akcje się wykonają
            return actionQueue.IsEmpty();
        }

        /// <summary>
        /// Activates this line and copies the source's target count, type and every stack's state.
        /// It offsets the stacks root by the source minus this line's position, so the stacks start
        /// where the source showed them. It then queues the move cutscene and resets the source.
        /// The source needs at least as many stacks as this line.
        /// </summary>
        public void CopyLine(HeroInfoBuffLine source)
        {
            MassUtils.SetActive(gameObject, true);

            this.currentUseCountTarget = source.currentUseCountTarget;
            this.buffType = source.buffType;

            for (int i = 0, n = buffStacks.Length; i < n; i++)
            {
                buffStacks[i].DoCopy(source.buffStacks[i]);
            }

            var diff = source.GetComponent<RectTransform>().anchoredPosition - GetComponent<RectTransform>().anchoredPosition;
            stacksRootRectTransform.anchoredPosition = diff;

            actionQueue.AddLast(new ActionItem()
            {
                action = (parameter, percent) => {
                    currentActionParameter = parameter;
                    currentActionPercent = percent;
                    StartMoveLineCutscene();
                    actionQueueRunning = UpdateMoveLineCutscene;
                },
                parameter = 0,
                percent = 0.0f
            });

            source.ResetData();
        }
        #endregion

        #region Action Queue

        /// <summary>
        /// Written by each step before it calls a `Start`/`Update` method, and read by the polling
        /// method until it clears `actionQueueRunning`.
        /// </summary>
        private int currentActionParameter = 0;
        private float currentActionPercent = 0.0f;
        /// <summary>
        /// The completion check of the step in progress; null means the next queued step may start.
        /// </summary>
        private Action<float> actionQueueRunning;

        public class ActionItem
        {
            public Action<int, float> action;
            public int parameter;
            public float percent;
        }

        public class ActionQueueBuff : ActionQueueBase<ActionItem>
        {
            /// <summary>
            /// The item is removed before it is invoked, so steps it queues go after those already
            /// waiting. An item with a null action is dropped.
            /// </summary>
            public void StartNextAction()
            {
                if (queue.Count == 0)
                {
                    return;
                }

                var node = queue.First;
                queue.RemoveFirst();

                node.Value.action?.Invoke(node.Value.parameter, node.Value.percent);
            }
        }



        /// <summary>
        /// Does at most one thing per call: poll the running step, or start the next queued one.
        /// After a step that leaves `actionQueueRunning` null, the next item starts on the
        /// following call.
        /// </summary>
        public void DoUpdate(float time)
        {
            //  jeżeli nie ma żadnego buffa to nie sprawdzamy akcji
            if (buffType == BuffType.None)
            {
                return;
            }

            if (actionQueueRunning != null)
            {
                actionQueueRunning(time);
            }
            else
            {
                //  akcji nie ma w momencie
                if (!actionQueue.IsEmpty())
                {
                    actionQueue.StartNextAction();
                }
            }
        }
        #endregion
    }
}
