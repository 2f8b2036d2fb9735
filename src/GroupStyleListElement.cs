/*
 * Animates one row of a style-score list. The row slides in from the right, stays fully opaque for
 * a while, then fades out and drops out of the layout. Show starts the slide-in coroutine, which
 * then chains into the fade-out. Override raises a stack counter, refreshes the text, restarts the
 * fade and plays the UiSimpleAnimation. Visibility is read from the CanvasGroup alpha.
 * hideCoroutine is the shared fade handle that Override and the Show coroutine stop and replace.
 * Awake must run before any other call because it caches the CanvasGroup, LayoutElement and
 * animation components.
 */
using System.Collections;
using System.Collections.Generic;
using SolvaVo;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GroupStyleListElement : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    private CanvasGroup canvasGroup;
    
    [SerializeField]
    private RectTransform rectTransform;
   
    private LayoutElement layoutElement;

    private string id;
    /// <summary>
    /// Counts how many times this row's style has scored. Show sets it to 1, each Override adds 1,
    /// and Setup multiplies the score by it.
    /// </summary>
    private int stack;

    public bool ShowState { get; private set; }

    public string Id
    {
        get
        {
            return id;
        }
    }

    public bool Visible
    {
        get
        {
            return canvasGroup.alpha > 0.0f;
        }
    }

    /// <summary>
    /// True only mid-fade, while alpha is strictly between 0 and 1: an alpha of 0.4 counts, a fully
    /// shown 1.0 does not.
    /// </summary>
    public bool Hiding
    {
        get
        {
            return canvasGroup.alpha > 0.0f && canvasGroup.alpha < 1.0f;
        }
    }


    private UiSimpleAnimation animation;

    private void Awake() {
        canvasGroup = GetComponent<CanvasGroup>();
        layoutElement = GetComponent<LayoutElement>();
        animation = GetComponent<UiSimpleAnimation>();
    }

    public void Show(string textId, int score, float showTime, System.Action hideCallback, System.Action repositionCallback)
    {
        id = textId;
        stack = 1;
        Setup(score);
        // The slide-in always lasts 0.2 seconds. showTime is how long the row then stays opaque
        // before its 0.5 second fade begins.
        StartCoroutine(Show(0.2f, showTime, hideCallback, repositionCallback));
    }

    private Coroutine hideCoroutine;

    /// <summary>
    /// Stack is raised before Setup so the text shows the new multiplier. Any pending fade is
    /// stopped so it cannot hide the row part way, and a fresh wait of showOverTime seconds plus a
    /// 0.5 second fade starts. No hide callback is passed to this fade.
    /// </summary>
    public void Override(int score, float showOverTime)
    {
        stack++;
        Setup(score);
        if(hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }
        ShowImmedietly();
        PlayAnimation();
        hideCoroutine = StartCoroutine(HideCoroutine(showOverTime, 0.5f));
    }

    private void PlayAnimation() {
        animation.Play();
    }

    /// <summary>
    /// Looks the label up in the STYLE text pack and falls back to the raw id when the pack id is
    /// negative or IsTextCorrect rejects the entry. Example: stack 3 and score 50 give
    /// "3x&lt;style&gt; : +150" with the number in yellow and sprite 0 after it. With stack 1 there
    /// is no count prefix.
    /// </summary>
    private void Setup(int score)
    {
        var packId = MassText.GetPackId("STYLE");
        var textId = packId >= 0 ? MassText.GetTextId(packId, id) : -1;

        var textStyle = MassText.IsTextCorrect(packId, textId) && packId >= 0 ? MassText.Text(packId, textId) : id;

        var count = stack > 1 ? string.Format("{0}x", stack) : string.Empty;

        text.SetText(count + string.Format("{0} : <color=yellow>+{1}</color> <sprite=0>", textStyle, stack*score));
    }

    /// <summary>
    /// Zero alpha together with ignoreLayout lets the surrounding layout close the gap this row
    /// leaves.
    /// </summary>
    public void HideImmedietly()
    {
        canvasGroup.alpha = 0;
        layoutElement.ignoreLayout = true;
    }

    /// <summary>
    /// Rejoins the layout before becoming opaque, the reverse order of HideImmedietly.
    /// </summary>
    public void ShowImmedietly()
    {
        layoutElement.ignoreLayout = false;
        canvasGroup.alpha = 1;

    }

    public bool IsVisible()
    {
        return canvasGroup.alpha > 0;
    }

    public void Hide(float overtime, System.Action callback = null)
    {
        // Starts fading with no wait over overtime seconds and stores the handle, so Override or a
        // running Show coroutine can stop it.
        hideCoroutine = StartCoroutine(HideCoroutine(0.0f, overtime, callback));
    }

    private IEnumerator Show(float slideOverTime, float showOverTime, System.Action hideCallback, System.Action repositionCallback)
    {
        ShowState = true;
        layoutElement.ignoreLayout = false;
        // The slide starts one label width plus 100 units to the right of the resting spot.
        var dist = text.GetComponent<RectTransform>().rect.width + 100;
        // Waits for the end of the frame so the layout change made above takes effect before the
        // start offset is set.
        yield return new WaitForEndOfFrame();
        var currentPos = Vector2.zero;
        var startPos = new Vector2(dist, 0);

        rectTransform.anchoredPosition = startPos;
        canvasGroup.alpha = 1.0f;

        // startPos and zero are passed as the start and end, so the row slides from the offset to
        // rest. The reposition callback fires when the slide ends.
        yield return StartCoroutine(RepositionCoroutine(startPos, currentPos, slideOverTime, repositionCallback));
        ShowState = false;
        if(hideCoroutine != null)
        {
            StopCoroutine(hideCoroutine);
        }
        // The Show coroutine waits on this fade, so hideCallback runs inside it once the row is
        // hidden.
        yield return hideCoroutine = StartCoroutine(HideCoroutine(showOverTime, 0.5f, hideCallback));
    }

    /// <summary>
    /// Animates from shift back to the zero anchored position over overTime. Example: shift (0, 40)
    /// starts the row 40 units up and moves it down into place. The callback runs on arrival.
    /// </summary>
    public void Reposition(Vector2 shift, float overTime, System.Action callback)
    {
        var endPosition = shift;
        var startPosition = Vector2.zero;

        StartCoroutine(RepositionCoroutine(endPosition, startPosition, overTime, callback));
    }

    /// <summary>
    /// Linear motion driven by Time.time. The loop can end short of t = 1, so the final assignment
    /// snaps to endPosition. With overTime 0 the loop is skipped and the row jumps straight there.
    /// </summary>
    private IEnumerator RepositionCoroutine(Vector2 startPosition, Vector2 endPosition, float overTime, System.Action callback)
    {
        var startTime = Time.time;

        while(Time.time < startTime + overTime)
        {
            rectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, (Time.time - startTime) / overTime);
            yield return null;
        }

        rectTransform.anchoredPosition = endPosition;

        if(callback != null)
        {
            callback();
        }
    }

    private IEnumerator HideCoroutine(float waitTime, float overtime, System.Action callback = null)
    {
        yield return new WaitForSeconds(waitTime);

        var startTime = Time.time;

        while(Time.time < startTime + overtime)
        {
            // Alpha falls linearly from 1 to 0, starting from 1 whatever the current alpha is.
            // With overtime 0.5, alpha is 0.5 after 0.25 seconds.
            canvasGroup.alpha = 1 - Mathf.Lerp(0, 1, (Time.time - startTime)/ overtime);
            yield return null;
        }

        HideImmedietly();

        if(callback != null) callback();
        // Cleared after the callback so a null handle means no fade is pending.
        hideCoroutine = null;
    }

    public Vector2 GetAnchoredPosition()
    {
        return rectTransform.anchoredPosition;
    }

}
