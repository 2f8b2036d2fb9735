/*
 * Shows group style scores as a list of pooled UI elements under a layout group.
 * OnGroupStyleComplete receives each result from GroupStyleListener. A score for an id that is
 * already visible overrides that element; any other score is queued in stack and shown when there
 * is room. Each shown element is placed at the top and the other visible ones are slid by spacing,
 * and when an element hides, its callback pulls the next queued score. The pool starts with three
 * elements and grows on demand.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
public class GroupStyleHudManager : MonoBehaviour
{
    /// <summary>
    /// Immutable pair of a style id and its score, waiting in the queue.
    /// </summary>
    public struct ScoreData
    {
        public string Id { get; private set; }
        public int Score { get; private set; }

        public ScoreData(string id, int score)
        {
            this.Id = id;
            this.Score = score;
        }
    }
    
    [SerializeField] private int maxElementCount = 5;
    [SerializeField] private float showOverTime = 1f;

    [SerializeField] private LayoutGroup layoutGroup;
    [SerializeField] private GroupStyleListElement groupStyleElementPrefab;
    private float spacing;

    private List<GroupStyleListElement> groupStyleListElementsPool = new List<GroupStyleListElement>();
    private List<ScoreData> stack = new List<ScoreData>();

    private void Awake()
    {
        GroupStyleListener.RegisterActionComplete(OnGroupStyleComplete);

        // Prewarms three hidden elements so the first scores need no instantiation.
        for (int i = 0; i < 3; i++)
        {
            groupStyleListElementsPool.Add(Instantiate(groupStyleElementPrefab, layoutGroup.transform));
            groupStyleListElementsPool[i].HideImmedietly();
        }
    }

    private void OnEnable()
    {
        stack.Clear();
    }

    private void OnDisable()
    {
        foreach(var element in groupStyleListElementsPool)
        {
            element?.HideImmedietly();
        }

        stack.Clear();
    }

    private void OnDestroy()
    {
        GroupStyleListener.UnregisterActionComplete(OnGroupStyleComplete);
    }
    
    public void OnGroupStyleComplete(string id, int score)
    {
        GroupStyleListElement element = null;
        if (groupStyleListElementsPool.Any(x => x.Id == id))
        {
            element = groupStyleListElementsPool.Find(x => x.Id == id);
        }
        
        if (element != null && element.Visible)
        {
            element.Override(score, showOverTime);
            return;
        }
        
        // Despite its name, stack is read first in, first out: ShowNextStyleElement always takes
        // index 0.
        stack.Add(new ScoreData(id, score));

        if (groupStyleListElementsPool.Where(x => x.IsVisible()).Count() < maxElementCount)
        {
            // A new element is started only when none is in ShowState; otherwise the score waits
            // for a hide callback to pull it.
            if (!groupStyleListElementsPool.Any(x => x.ShowState))
            {
                ShowNextStyleElement();
            }
        }
    }

    private void ShowGroupStyleElement(ScoreData scoreData)
    {
        if (!groupStyleListElementsPool.Any(x => !x.IsVisible()))
        {
            // When the pool has outgrown maxElementCount, the bottom child of the layout is hidden
            // before another element is added.
            if(groupStyleListElementsPool.Count > maxElementCount)
            {
                layoutGroup.transform.GetChild(layoutGroup.transform.childCount - 1).GetComponent<GroupStyleListElement>().HideImmedietly();
            }

            groupStyleListElementsPool.Add(Instantiate(groupStyleElementPrefab, layoutGroup.transform));
            groupStyleListElementsPool[groupStyleListElementsPool.Count - 1].HideImmedietly();
        }
        
        var element = groupStyleListElementsPool.First(x => !x.IsVisible());

        element.transform.SetParent(layoutGroup.transform);
        // Sibling index 0 puts the new element at the top of the layout.
        element.transform.SetSiblingIndex(0);

        LayoutRebuilder.ForceRebuildLayoutImmediate(layoutGroup.GetComponent<RectTransform>());

        // Both callbacks passed to Show call OnElementHide, so either one advances the queue.
        element.Show(scoreData.Id, scoreData.Score, showOverTime, () =>
        {
            OnElementHide(scoreData);
        }, () =>
        {
            OnElementHide(scoreData);
        });
        
        for (int i = 0; i < groupStyleListElementsPool.Count; i++)
        {
            if (groupStyleListElementsPool[i] != element && groupStyleListElementsPool[i].Visible)
            {
                groupStyleListElementsPool[i].Reposition(new Vector2(0, spacing), 0.33f, null);
            }
        }
    }

    private void OnElementHide(ScoreData scoreData)
    {
        ShowNextStyleElement();
    }

    private void ShowNextStyleElement()
    {
        if (stack.Count > 0)
        {
            // This cap of three visible elements is separate from the maxElementCount check in
            // OnGroupStyleComplete.
            if (groupStyleListElementsPool.Where(x => x.Visible).Count() < 3)
            {
                ShowGroupStyleElement(stack[0]);
                stack.Remove(stack[0]);
            }
        }
    }
}
}
