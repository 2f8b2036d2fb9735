/*
 * Keeps one HUD element per objective that has been started and plays their actions one at a time.
 * Objective state changes arrive through callbacks registered in Awake. RUNNING creates the
 * element from the objective's hudPrefab, NONE removes it, and the other states forward to the
 * element, which enqueues actions. Update drives a first-in, first-out queue in which each action
 * is started, polled until finished and then ended before the next begins. Loading a game,
 * starting a load, entering the start menu or loading a level flow config each clear all elements
 * and the queue.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
public class ObjectiveHudManager : MonoBehaviour
{
    [Tooltip("Tutaj lista objectivów wyświetlana")]
    public RectTransform objectiveListRectTransform;
    public LayoutGroup lg;
    [Tooltip("Tutaj notfikacje o objectivach pokazują się")]
    public RectTransform objectiveNotificationRectTransform;

    /// <summary>
    /// Maps each objective id to its HUD element; elements remove their own entry on reset and on
    /// destroy.
    /// </summary>
    private Dictionary<string, ObjectiveHudElement> objectiveHudElements = new Dictionary<string, ObjectiveHudElement>();

    /// <summary>
    /// State callbacks are held from Awake to OnDestroy, so objectives still update the HUD while
    /// it is disabled; the game flow callbacks are held only while it is enabled.
    /// </summary>
    private void Awake()
    {
        ObjectiveBase.RegisterActionObjectiveStartState(ActionObjectiveStartState);
        ObjectiveBase.RegisterActionObjectiveRefresh(ActionObjectiveRefresh);
    }

    private void OnDestroy()
    {
        ObjectiveBase.UnregisterActionObjectiveStartState(ActionObjectiveStartState);
        ObjectiveBase.UnregisterActionObjectiveRefresh(ActionObjectiveRefresh);
    }

    private void OnEnable()
    {
        GameFlowFsm.RegisterActionLoadGame(ActionLoadGame);
        GameFlowFsm.RegisterActionLoadingStarted(ActionLoadingStarted);
        GameFlowFsm.RegisterActionStartMenu(ActionStartMenu);

        GameConfigManager.RegisterActionLoadLevelFlowConfig(ActionLoadLevelFlowConfig);
    }

    private void OnDisable()
    {
        GameFlowFsm.UnregisterActionLoadGame(ActionLoadGame);
        GameFlowFsm.UnregisterActionLoadingStarted(ActionLoadingStarted);
        GameFlowFsm.UnregisterActionStartMenu(ActionStartMenu);

        GameConfigManager.UnregisterActionLoadLevelFlowConfig(ActionLoadLevelFlowConfig);
    }

    private void ActionLoadGame(bool restart)
    {
        ClearObjectiveHudElements();
    }

    private void ActionLoadingStarted()
    {
        ClearObjectiveHudElements();
    }

    private void ActionStartMenu()
    {
        ClearObjectiveHudElements();
    }

    private void ActionLoadLevelFlowConfig()
    {
        ClearObjectiveHudElements();
    }

    private void ClearObjectiveHudElements()
    {
        ClearQueue();
    }

    /// <summary>
    /// Null or empty ids, and ids without an entry, return null.
    /// </summary>
    private ObjectiveHudElement GetObjectiveHudElement(string id)
    {
        if(string.IsNullOrEmpty(id))
        {
            return null;
        }

        if(objectiveHudElements.ContainsKey(id))
        {
            return objectiveHudElements[id];
        }

        return null;
    }

    public void RemoveObjectiveHudElement(string id)
    {
        if(!string.IsNullOrEmpty(id))
        {
            if(objectiveHudElements.ContainsKey(id))
            {
                objectiveHudElements.Remove(id);
            }
        }
    }

    private void ActionObjectiveRefresh(ObjectiveBase objective)
    {
        if(objective == null || string.IsNullOrEmpty(objective.id))
        {
            return;
        }

        var element = GetObjectiveHudElement(objective.id);
        if(element != null)
        {
            element.RefreshObjective(objective);
        }
    }

    private void ActionObjectiveStartState(ObjectiveBase objective, ObjectiveBase.State state)
    {
        // Objectives without an id or a hudPrefab never get a HUD element.
        if(objective == null || string.IsNullOrEmpty(objective.id) || objective.hudPrefab == null)
        {
            return;
        }

        ObjectiveHudElement objectiveHudElement = GetObjectiveHudElement(objective.id);
        
        switch(state)
        {
            case ObjectiveBase.State.NONE:
            {
                if(objectiveHudElement != null)
                {
                    // The layout group is enabled only around the forced rebuild and then disabled
                    // again, so the list is laid out once per add or remove.
                    lg.enabled = true;

                    objectiveHudElement.ResetObjective(objective);
                    // ResetObjective has already dropped this id, so this Remove finds nothing;
                    // removing a missing key is harmless.
                    objectiveHudElements.Remove(objective.id);
                    LayoutRebuilder.ForceRebuildLayoutImmediate(objectiveListRectTransform);

                    lg.enabled = false;
                }
            }
            break;
            case ObjectiveBase.State.RUNNING:
            {
                if(objectiveHudElement == null)
                {
                    lg.enabled = true;

                    var objHudElem = Instantiate(objective.hudPrefab, objectiveListRectTransform);

                    objectiveHudElement = objHudElem.GetComponent<ObjectiveHudElement>();
                    objectiveHudElement.Set(this, objective.id);
                    MassUtils.SetActive(objHudElem, true);

                    LayoutRebuilder.ForceRebuildLayoutImmediate(objectiveListRectTransform);

                    lg.enabled = false;

                    // Registered only after Set, so the element already knows its id and its
                    // manager.
                    objectiveHudElements[objective.id] = objectiveHudElement;
                }

                // Runs for both a new and an existing element, so re-entering RUNNING queues
                // another start action.
                objectiveHudElement.StartObjective(objective);
            }
            break;
            case ObjectiveBase.State.SUCCESS:
            {
                if(objectiveHudElement != null)
                {
                    objectiveHudElement.CompleteObjective(objective);
                }
            }
            break;
            case ObjectiveBase.State.FAILURE:
            {
                if(objectiveHudElement != null)
                {
                    objectiveHudElement.FailObjective(objective);
                }
            }
            break;
            case ObjectiveBase.State.CANCELED:
            {
                if(objectiveHudElement != null)
                {
                    objectiveHudElement.CancelObjective(objective);
                }
            }
            break;
            case ObjectiveBase.State.FINISH:
            {
                if(objectiveHudElement != null)
                {
                    objectiveHudElement.FinishObjective(objective);
                }
            }
            break;
        }  
    }

    /*queue*/
    private class ActionElement
    {
        /// <summary>
        /// One queue entry: which action to run, and the element or notification that runs it.
        /// </summary>
        public int actionId;
        public IObjectiveHud objectiveElement;

        public ActionElement(int actionId, IObjectiveHud objectiveElement)
        {
            this.actionId = actionId;
            this.objectiveElement = objectiveElement;
        }
    }

    private Queue<ActionElement> actionsQueue = new Queue<ActionElement>();
    /// <summary>
    /// The action being played; null when the queue is idle.
    /// </summary>
    private ActionElement currentAction;

    private void Update()
    {
        RunQueue(Time.deltaTime);
    }

    public void AddActionToQueue(int actionId, IObjectiveHud objectiveElement)
    {
        actionsQueue.Enqueue(new ActionElement(actionId, objectiveElement));

        // The element is told after its entry is queued, so a notification can hide itself until
        // its turn.
        objectiveElement.AddActionToQueue(actionId, this);
    }

    public void RemoveAllObjectiveHudElements()
    {
        // Ids are copied first because resetting an element removes its own dictionary entry, and
        // changing a Dictionary during foreach would throw.
        List<string> ids = new List<string>();
        
        foreach(var entry in objectiveHudElements)
        {
            ids.Add(entry.Key);
        }

        for(int i = 0, c = ids.Count; i < c; i++)
        {
            ObjectiveBase objective = ObjectiveManager.GetObjectiveWithId(ids[i]);

            ObjectiveHudElement element = GetObjectiveHudElement(ids[i]);
            // Unity's overloaded equality treats a destroyed element as null.
            if(element != null)
            {
                if(objective != null)
                {
                    element.ResetObjective(objective);
                }
                else
                {
                    // Destroy is deferred, and the entry is dropped later by the element's
                    // OnDestroy.
                    element.RemoveObjective();
                }
            }
            else
            {
                if(objective != null)
                {
                    // With no live element, the objective itself is reset.
                    objective.ResetObjective();
                }
            }
        }
    }

    public void ClearQueue()
    {
        RemoveAllObjectiveHudElements();

        // Queued entries are dropped without any of their queue methods being called.
        while(actionsQueue.Count > 0)
        {
            currentAction = actionsQueue.Dequeue();
        }

        currentAction = null;
    }

    private void RunQueue(float time)
    {
        if(currentAction != null)
        {
            // An interface reference compares to null with plain C# equality, so it is cast to
            // UnityEngine.Object to catch elements that Unity has destroyed.
            if(currentAction.objectiveElement == null || (currentAction.objectiveElement is UnityEngine.Object unityObject && unityObject == null))
            {
                currentAction = null;
            }
            else
            {
                // Run is called every frame before the finished check, including the frame in
                // which the action ends.
                currentAction.objectiveElement.RunActionInQueue(currentAction.actionId, this);
                if(currentAction.objectiveElement.IsActionFinished(currentAction.actionId, this))
                {
                    currentAction.objectiveElement.EndActionInQueue(currentAction.actionId, this);

                    currentAction = null;
                }
            }
        }

        if(currentAction == null)
        {
            // Actions that do not start are ended straight away and the loop tries the next one,
            // so several can clear in one frame. For example, a notification whose cutscene does
            // not run becomes visible and is destroyed in that same frame.
            while(actionsQueue.Count > 0)
            {
                currentAction = actionsQueue.Dequeue();
                if(currentAction.objectiveElement != null && currentAction.objectiveElement.StartActionInQueue(currentAction.actionId, this))
                {
                    break;
                }
                else
                {
                    currentAction.objectiveElement.EndActionInQueue(currentAction.actionId, this);

                    currentAction = null;
                }
            }
        }
    }
}
}
