/*
 * Shows a MassText string, chosen by pack and key names set in the inspector, on this object's UI
 * Text, and refreshes it on enable and on every language change while enabled.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class MassTextUpdate : MonoBehaviour
{
    private Text text_;
    public Text text {
        get
        {
            if (text_ == null)
            {
                text_ = GetComponent<Text>();
            }
            return text_;
        }
    }

    public string packName;
    public string textName;
    /// <summary>
    /// -1 means not resolved yet. Once found, the indices are cached and reused across language
    /// changes, which works because ids do not depend on the language. A name that does not resolve
    /// stays -1 and is retried on the next refresh.
    /// </summary>
    private int packId = -1;
    private int textId = -1;
    private string previousText_ = "";

    private void OnEnable()
    {
        MassText.RegisterActionLanguageLoaded(ActionLanguageLoaded);
        ActionLanguageLoaded();
    }

    private void ActionLanguageLoaded()
    {
        if (string.IsNullOrEmpty(packName))
        {
            return;
        }
        if (string.IsNullOrEmpty(textName))
        {
            return;
        }

        if (packId < 0)
        {
            packId = MassText.GetPackId(packName, true);
        }
        if (packId < 0)
        {
            return;
        }

        if (textId < 0)
        {
            textId = MassText.GetTextId(packId, textName, true);
        }
        if (textId < 0)
        {
            return;
        }

        var _text = MassText.Text(packId, textId);
        if (string.IsNullOrEmpty(_text))
        {
            return;
        }
        if (string.CompareOrdinal(previousText_, _text) == 0)
        {
            return;
        }
        text.text = _text;
    }

    private void OnDisable()
    {
        MassText.UnregisterActionLanguageLoaded(ActionLanguageLoaded);
    }

}
