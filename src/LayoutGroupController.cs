/*
 * Switches the listed layout groups and content size fitters on for one frame so the layout is
 * recomputed, then switches them off again. The layout then stays fixed until the next Repaint.
 * Repaint runs on every OnEnable and can also be called directly after content changes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Управление состоянием групп элементов интерфейса
/// </summary>
public class LayoutGroupController : MonoBehaviour
{
    public ContentSizeFitter[] ContentSizeFitters;

    public LayoutGroup[] Groups;

    private Coroutine Task = null;

    private void OnEnable()
    {
        Repaint();
    }

    private void OnDisable()
    {
        // If the object is disabled before the frame passes, the components stay enabled until
        // OnEnable calls Repaint again.
        if (Task != null)
            StopCoroutine(Task);
    }

    /// <summary>
    /// Выполнить автоматическое масштабирование и выравнивание элементов в группах
    /// </summary>
    public void Repaint()
    {
        for (int i = 0; i < Groups.Length; i++)
        {
            Groups[i].enabled = true;
        }
        for (int i = 0; i < ContentSizeFitters.Length; i++)
        {
            ContentSizeFitters[i].enabled = true;
        }

        // Stops a pending disable from an earlier call, so the components get a full frame from
        // this call before they are switched off.
        if (Task != null)
            StopCoroutine(Task);

        Task = StartCoroutine(DisableAfterRepaint());
    }

    /// <summary>
    /// Выключить компоненты, после завершения кадра,
    /// </summary>
    IEnumerator DisableAfterRepaint()
    {
        // Resumes on the next frame, so the enabled components remain active through the current
        // frame's layout pass.
        yield return null;

        for (int i = 0; i < Groups.Length; i++)
        {
            Groups[i].enabled = false;
        }
        for (int i = 0; i < ContentSizeFitters.Length; i++)
        {
            ContentSizeFitters[i].enabled = false;
        }
    }
}
