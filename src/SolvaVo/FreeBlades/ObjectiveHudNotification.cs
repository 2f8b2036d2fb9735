/*
 * Short-lived notification for an objective change, spawned by
 * ObjectiveHudElement.ShowNotification and played through the manager's queue as action id 100. It
 * stays hidden while queued, plays its cutscene when its turn comes, and destroys itself when the
 * action ends.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
[RequireComponent(typeof(CanvasGroup))]
public class ObjectiveHudNotification : MonoBehaviour, IObjectiveHud
{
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

    public TextMeshProWithOutline text;

    //cutscenes
    public CutsceneBase cutscene;

    protected ObjectiveHudManager objectiveHudManager;
    protected ObjectiveHudElement objectiveHudElement;

    //actions
    public const int ACTION_NOTIFICATION = 100;
    
    public virtual void Set(ObjectiveHudManager objectiveHudManager, ObjectiveHudElement objectiveHudElement)
    {
        this.objectiveHudManager = objectiveHudManager;
        this.objectiveHudElement = objectiveHudElement;

        // The text is taken from the element's GetTitleText at this moment and is not updated
        // later.
        text.SetText(objectiveHudElement.GetTitleText());
        
        canvasGroup.alpha = 0;
    }

    public void AddAction()
    {
        objectiveHudManager.AddActionToQueue(ACTION_NOTIFICATION, this);
    }
    
    public virtual void ResetElement(ObjectiveHudManager objectiveHudManager)
    {
        
    }

    public virtual void AddActionToQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        // Hidden on queueing so it does not show before its turn.
        canvasGroup.alpha = 0;
    }

    public virtual bool StartActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        // When the cutscene does not run, the notification is shown directly, and returning false
        // makes the manager end it, and so destroy it, in the same frame.
        if(CutsceneBase.StartCutscene(cutscene, this.gameObject))
        {
            return true;
        }
        else
        {
            canvasGroup.alpha = 1;
        }

        return false;
    }

    public virtual void RunActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        
    }

    /// <summary>
    /// The action id is ignored; only the cutscene decides when the action is finished.
    /// </summary>
    public virtual bool IsActionFinished(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        if(CutsceneBase.IsCutsceneFinished(cutscene))
        {
            return true;
        }
        
        return false;
    }

    public virtual void EndActionInQueue(int actionId, ObjectiveHudManager objectiveHudManager)
    {
        // The notification is destroyed as soon as its action ends, whether or not its cutscene
        // ran.
        Destroy(this.gameObject);
    }
}
}
