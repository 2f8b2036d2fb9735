/*
 * Keeps one TextMeshProWithOutline in step with a MassTextId. It subscribes to MassText
 * language-loaded notifications while enabled, refreshes once on enable, and writes the text from
 * massText unless that text is empty, which leaves the old text showing.
 */
using UnityEngine;

public class MassTextMeshProUpdate : MonoBehaviour
{
    public TextMeshProWithOutline text;
    public MassTextId massText;
    private string previousText_ = "";

    public void ForceUpdate()
    {
        ActionLanguageLoaded();
    }

    private void OnEnable()
    {
        MassText.RegisterActionLanguageLoaded(ActionLanguageLoaded);
        ActionLanguageLoaded();
    }

    private void OnDisable()
    {
        MassText.UnregisterActionLanguageLoaded(ActionLanguageLoaded);
    }

    private void ActionLanguageLoaded()
    {
        massText.Init();
        var _text = massText.Text();
        if (string.IsNullOrEmpty(_text))
        {
            return;
        }

        if (string.CompareOrdinal(previousText_, _text) == 0)
        {
            return;
        }

        text.SetText(_text);
    }
}
