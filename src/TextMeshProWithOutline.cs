/*
 * Treats a main TMP_Text and an optional outline TMP_Text as one label. Strings are written to
 * both and colours to each separately. Visibility, sibling order and size queries act on the
 * outline when it is set, and on the main text otherwise.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class TextMeshProWithOutline
{
    public TMP_Text text;
    public TMP_Text outline;

    public string Text
    {
        get
        {
            // Reading prefers the main text; an unset or destroyed component counts as false
            // through Unity's object check.
            if (text)
            {
                return text.text;
            }
            if (outline)
            {
                return outline.text;
            }
            return "";
        }
        set
        {
            this.SetText(value);
        }
    }

    public void SetText(string text)
    {
        if (outline != null)
        {
            outline.text = text;
        }
        // The second write is skipped when both fields reference the same component, which would
        // otherwise receive the same string twice.
        if (this.text != null && this.outline != this.text)
        {
            this.text.text = text;
        }
    }

    public void SetColor(Color color)
    {
        if (text != null)
        {
            text.color = color;
        }
    }

    public void SetOutlineColor(Color color)
    {
        if (outline != null)
        {
            outline.color = color;
        }
    }

    public void Enable()
    {
        // With an outline set, only its GameObject is switched and the main text's object is left
        // alone.
        if (outline)
        {
            MassUtils.SetActive(outline.gameObject, true);
            return;
        }
        if (text)
        {
            MassUtils.SetActive(text.gameObject, true);
        }
    }

    public void Disable()
    {
        if (outline)
        {
            MassUtils.SetActive(outline.gameObject, false);
            return;
        }
        if (text)
        {
            MassUtils.SetActive(text.gameObject, false);
        }
    }

    public void SetAsLastSibling()
    {
        if (outline)
        {
            outline.transform.SetAsLastSibling();
            return;
        }
        if (text)
        {
            text.transform.SetAsLastSibling();
        }
    }

    public void SetSiblingIndex(int index)
    {
        if (outline)
        {
            outline.transform.SetSiblingIndex(index);
            return;
        }
        if (text)
        {
            text.transform.SetSiblingIndex(index);
        }
    }

    public Vector2 GetPreferedSize()
    {
        // Sizes come from the outline's layout values when it is set, else from the main text,
        // else zero.
        if (outline)
        {
            return new Vector2(outline.preferredWidth, outline.preferredHeight);
        }
        if (text)
        {
            return new Vector2(text.preferredWidth, text.preferredHeight);
        }
        return Vector2.zero;
    }

    public Vector2 GetMinSize()
    {
        if (outline)
        {
            return new Vector2(outline.minWidth, outline.minHeight);
        }
        if (text)
        {
            return new Vector2(text.minWidth, text.minHeight);
        }
        return Vector2.zero;
    }

}
