/*
 * HUD entry for one objective, created by ObjectiveHudManager and driven through its action queue.
 * Each state change (start, complete, fail, cancel, finish) may spawn a notification and then
 * enqueues an action id. The manager later calls StartActionInQueue, polls IsActionFinished each
 * frame, and finally calls EndActionInQueue. An action whose cutscene plays keeps the queue busy
 * until that cutscene finishes, while one without a cutscene ends in the same frame. The finish
 * action resets the objective or removes the entry.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
[RequireComponent(typeof(CanvasGroup))]
public class ObjectiveHudElement : MonoBehaviour, IObjectiveHud
{
    /// <summary>
    /// Cached lazily so the CanvasGroup is fetched only on first use; RequireComponent guarantees
    /// that one exists.
    /// </summary>
    private CanvasGroup canvasGroup_;
    protected CanvasGroup canvasGroup
    {
        get
        {
            if(canvasGroup_ == null)
            {
                canvasGroup_ = GetComponent<CanvasGroup>();
            }

            return canvasGroup_;
        }
    }

    protected ObjectiveHudManager objectiveHudManager;
    protected string id;

    /// <summary>
    /// When set, Set moves the element under the notification rect and stretches it to fill that
    /// rect, instead of leaving it in the objective list.
    /// </summary>
    [Tooltip("Nie dodaje do objectivelist tylko do notification")]
    public bool addToNotificationPosition = false;

    //actions
    public const int ACTION_START_OBJECTIVE = 10;
    /// <summary>
    /// Action ids passed to the manager queue and switched on in the queue methods below; the
    /// manager does not key on them, since each entry also carries its element.
    /// </summary>
    public const int ACTION_COMPLETE_OBJECTIVE = 20;
    public const int ACTION_FAIL_OBJECTIVE = 30;
    public const int ACTION_CANCEL_OBJECTIVE = 40;
    public const int ACTION_FINISH_OBJECTIVE = 50;

    //cutscenes
    public CutsceneBase startCutscene;

    //notifications
    public GameObject startNotificationPrefab;

    //cutscenes
    public CutsceneBase completeCutscene;

    //notifications
    public GameObject completeNotificationPrefab;

    //cutscenes
    public CutsceneBase failCutscene;

    //notifications
    public GameObject failNotificationPrefab;

    //cutscenes
    public CutsceneBase cancelCutscene;

    //notifications
    public GameObject cancelNotificationPrefab;
    
    //cutscenes
    public CutsceneBase finishCutscene;
    
    public string Id()
    {
        return id;
    }

    /// <summary>
    /// Subclasses supply the title; notifications copy it into their text in
    /// ObjectiveHudNotification.Set.
    /// </summary>
    public virtual string GetTitleText()
    {
        return "";
    }

    /// <summary>
    /// Must be called before any action method, since they all use objectiveHudManager. Alpha
    /// starts at 0, so the entry stays hidden until its start action shows it.
    /// </summary>
    public void Set(ObjectiveHudManager objectiveHudManager, string id)
    {
        this.objectiveHudManager = objectiveHudManager;
        this.id = id;

        canvasGroup.alpha = 0;

        if(addToNotificationPosition)
        {
            transform.SetParent(objectiveHudManager.objectiveNotificationRectTransform);
            transform.localScale = Vector3.one;
            RectTransform rect = GetComponent<RectTransform>();
            rect.anchorMin = Vector2.zero;
            rect.anchorMax = Vector2.one;
            rect.offsetMin = Vector2.zero;
            rect.offsetMax = Vector2.zero;
        }
        
    }

    /*action*/
    public virtual void RefreshObjective(FreeBlades.ObjectiveBase objective)
    {

    }
    /// <summary>
    /// The objective argument is not used here; EndActionInQueue passes null to it when the
    /// objective no longer exists.
    /// </summary>
    public virtual void ResetObjective(FreeBlades.ObjectiveBase objective)
    {
        // Removing the dictionary entry first stops the manager from routing state changes here,
        // even before the deferred Destroy runs.
        objectiveHudManager.RemoveObjectiveHudElement(id);

        RemoveObjective();
    }
    
    public void RemoveObjective()
    {
        if(this.gameObject != null)
        {
            Destroy(this.gameObject);
        }
    }
    
    /*queue action*/

    private void OnDestroy()
    {
        // Runs on destruction by any path. Removing a missing id is harmless, so this may repeat
        // the removal already done by ResetObjective.
        if(objectiveHudManager != null && !string.IsNullOrEmpty(id))
        {
            objectiveHudManager.RemoveObjectiveHudElement(id);
        }
    }
    
    /// <summary>
    /// Virtual hooks called by the manager on each state change; the base versions only queue the
    /// matching action.
    /// </summary>
    public virtual void StartObjective(FreeBlades.ObjectiveBase objective)
    {
        AddActionStart();
    }
    public virtual void CompleteObjective(FreeBlades.ObjectiveBase objective)
    {
        AddActionCompletete();
    }
    public virtual void FailObjective(FreeBlades.ObjectiveBase objective)
    {
        AddActionFail();
    }
    public virtual void CancelObjective(FreeBlades.ObjectiveBase objective)
    {
        AddActionCancel();
    }
    public virtual void FinishObjective(FreeBlades.ObjectiveBase objective)
    {
        AddActionFinish();
    }
    
    public virtual void ResetElement(ObjectiveHudManager objectiveHudManager)
    {
        
    }

    /*start objective*/
    public void ShowNotification(GameObject notificationPrefab)
    {
        if(notificationPrefab != null)
        {
            // Parented to the manager's notification area rather than to this element.
            var notifiObj = Instantiate(notificationPrefab, objectiveHudManager.objectiveNotificationRectTransform);

            var notification = notifiObj.GetComponent<ObjectiveHudNotification>();
            notification.Set(objectiveHudManager, this);
            MassUtils.SetActive(notifiObj, true);

            // Queued here, before the caller enqueues its own action, so the notification plays
            // first. For example, a start with both a notification and a cutscene queues
            // NOTIFICATION and then START.
            notification.AddAction();
        }
    }

    protected void AddActionStart()
    {
        ShowNotification(startNotificationPrefab);

        objectiveHudManager.AddActionToQueue(ACTION_START_OBJECTIVE, this);
    }
    protected void AddActionCompletete()
    {
        ShowNotification(completeNotificationPrefab);

        objectiveHudManager.AddActionToQueue(ACTION_COMPLETE_OBJECTIVE, this);
    }
    protected void AddActionFail()
    {
        ShowNotification(failNotificationPrefab);

        objectiveHudManager.AddActionToQueue(ACTION_FAIL_OBJECTIVE, this);
    }
    protected void AddActionCancel()
    {
        ShowNotification(cancelNotificationPrefab);

        objectiveHudManager.AddActionToQueue(ACTION_CANCEL_OBJECTIVE, this);
    }
    /// <summary>
    /// The finish action has no notification.
    /// </summary>
    protected void AddActionFinish()
    {
        objectiveHudManager.AddActionToQueue(ACTION_FINISH_OBJECTIVE, this);
    }

    /// <summary>
    /// Called by the manager right after enqueuing; the base version does nothing for any id.
    /// </summary>
    public virtual void AddActionToQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        switch(actionId)
        {
            case ACTION_START_OBJECTIVE:
            {
            }
            break;
            case ACTION_COMPLETE_OBJECTIVE:
            {

            }
            break;
            case ACTION_FAIL_OBJECTIVE:
            {

            }
            break;
            case ACTION_CANCEL_OBJECTIVE:
            {

            }
            break;
        }
    }

    /// <summary>
    /// Returning true keeps this action current until IsActionFinished reports true. Returning
    /// false makes the manager call EndActionInQueue at once and move on to the next action.
    /// </summary>
    public virtual bool StartActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        switch(actionId)
        {
            case ACTION_START_OBJECTIVE:
            {
                if(CutsceneBase.StartCutscene(startCutscene, this.gameObject))
                {
                    return true;
                }
                else
                {
                    // When the start cutscene does not run, the entry is made visible directly and
                    // the start action ends in the same frame.
                    canvasGroup.alpha = 1;
                }
            }
            break;
            case ACTION_COMPLETE_OBJECTIVE:
            {
                // The other cases start a cutscene only when one is assigned, and they leave alpha
                // unchanged.
                if(this.gameObject != null && completeCutscene != null && CutsceneBase.StartCutscene(completeCutscene, this.gameObject))
                {
                    return true;
                }
            }
            break;
            case ACTION_FAIL_OBJECTIVE:
            {
                if(this.gameObject != null && failCutscene != null && CutsceneBase.StartCutscene(failCutscene, this.gameObject))
                {
                    return true;
                }
            }
            break;
            case ACTION_CANCEL_OBJECTIVE:
            {
                if(this.gameObject != null && cancelCutscene != null && CutsceneBase.StartCutscene(cancelCutscene, this.gameObject))
                {
                    return true;
                }
            }
            break;
            case ACTION_FINISH_OBJECTIVE:
            {
                if(this.gameObject != null && finishCutscene != null && CutsceneBase.StartCutscene(finishCutscene, this.gameObject))
                {
                    return true;
                }
            }
            break;
        }

        // Unknown ids also return false, so they are ended immediately.
        return false;
    }

    /// <summary>
    /// Called every frame while this action is current; the base version does nothing.
    /// </summary>
    public virtual void RunActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        switch(actionId)
        {
            case ACTION_START_OBJECTIVE:
            {
                
            }
            break;
            case ACTION_COMPLETE_OBJECTIVE:
            {
                
            }
            break;
            case ACTION_FAIL_OBJECTIVE:
            {

            }
            break;
            case ACTION_CANCEL_OBJECTIVE:
            {

            }
            break;
        }
    }

    /// <summary>
    /// Polled every frame after RunActionInQueue; an action whose cutscene started stays current
    /// until that cutscene reports finished.
    /// </summary>
    public virtual bool IsActionFinished(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        switch(actionId)
        {
            case ACTION_START_OBJECTIVE:
            {
                if(CutsceneBase.IsCutsceneFinished(startCutscene))
                {
                    return true;
                }
            }
            break;
            case ACTION_COMPLETE_OBJECTIVE:
            {
                if(CutsceneBase.IsCutsceneFinished(completeCutscene))
                {
                    return true;
                }
            }
            break;
            case ACTION_FAIL_OBJECTIVE:
            {
                if(CutsceneBase.IsCutsceneFinished(failCutscene))
                {
                    return true;
                }
            }
            break;
            case ACTION_CANCEL_OBJECTIVE:
            {
                if(CutsceneBase.IsCutsceneFinished(cancelCutscene))
                {
                    return true;
                }
            }
            break;
            case ACTION_FINISH_OBJECTIVE:
            {
                if(CutsceneBase.IsCutsceneFinished(finishCutscene))
                {
                    return true;
                }
            }
            break;
        }

        return false;
    }

    public virtual void EndActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        switch(actionId)
        {
            case ACTION_START_OBJECTIVE:
            {
                
            }
            break;
            case ACTION_COMPLETE_OBJECTIVE:
            {
                
            }
            break;
            case ACTION_FAIL_OBJECTIVE:
            {

            }
            break;
            case ACTION_CANCEL_OBJECTIVE:
            {

            }
            break;
            case ACTION_FINISH_OBJECTIVE:
            {
                // Looked up by id at this point, so the result reflects the objective as it is
                // when the finish action ends.
                FreeBlades.ObjectiveBase objective = FreeBlades.ObjectiveManager.GetObjectiveWithId(id);
                if(objective != null)
                {
                    if(objective.IsNotActive())
                    {
                        // Resets only when the objective is no longer active; an active objective
                        // keeps its HUD entry.
                        objective.ResetObjective();
                    }
                }
                else
                {
                    // With no objective left, the entry removes itself from the manager and
                    // destroys its object.
                    ResetObjective(objective);
                }
            }
            break;
        }
    }
}
}
