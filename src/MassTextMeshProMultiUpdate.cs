/*
 * Spreads one localized string over several TextMeshProWithOutline slots and separator images. On
 * enable it subscribes to MassText language-loaded notifications and refreshes at once, passing
 * the text from massText to Evaluate. Evaluate cuts the string at bracketed keys such as [icon],
 * shows the separator whose Key matches each key, and assigns rising sibling indices so that text
 * pieces and images alternate in reading order.
 */
using UnityEngine;
using UnityEngine.UI;

public class MassTextMeshProMultiUpdate : MonoBehaviour
{
    public MassTextId massText;
    public TextMeshProWithOutline[] text = new TextMeshProWithOutline[1];

    [Tooltip("początek sibling index; po to aby skipował kilka elementów na starcie jak są w tym samym layout")]
    public int siblingIndexStart = 0;

    public Separator[] textSeparators = new Separator[1];


    private string previousText_ = "";

    [System.Serializable]
    public struct Separator
    {
        public string Key;
        public Transform Image;

        public void SetActive(bool value)
        {
            if (Image)
            {
                Image.gameObject.SetActive(value);
            }
        }

        public void SetSiblingIndex(int index)
        {
            if (Image)
            {
                Image.SetSiblingIndex(index);
            }
        }
    }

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
        if (text == null || text.Length == 0)
        {
            return;
        }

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

        Evaluate(_text);
    }

    public void Evaluate(string _text)
    {
        if (textSeparators != null && textSeparators.Length > 0)
        {
            // Example with siblingIndexStart 0: "Press [a] to jump" splits into "Press " and "a]
            // to jump". The first piece fills text[0] at index 0. The second rebuilds key [a],
            // places its image at 1 and puts "to jump" in text[1] at 2.
            string[] splitted = _text.Split('[');
            int index = 0;
            int siblilngIndex;
            for (int i = 0; i < textSeparators.Length; i++)
            {
                // Every separator is hidden first, so only keys found in this string end up shown.
                textSeparators[i].SetActive(false);
            }

            siblilngIndex = siblingIndexStart;

            for (int i = 0; i < splitted.Length; i++)
            {
                int closed = splitted[i].IndexOf(']') + 1;
                if (closed > 0)
                {
                    string key = "[" + splitted[i].Substring(0, closed);
                    splitted[i] = splitted[i].Remove(0, closed);
                    for (int x = 0; x < textSeparators.Length; x++)
                    {
                        // Only the first separator with a matching key is used; an unknown key is
                        // dropped from the text with no image.
                        if (textSeparators[x].Key == key)
                        {
                            textSeparators[x].SetActive(true);
                            textSeparators[x].SetSiblingIndex(siblilngIndex);
                            siblilngIndex++;
                            break;
                        }
                    }
                }
                
                // Pieces beyond the available slots are dropped, though their key images are still
                // placed. A string that starts with a key gives an empty first piece, which still
                // takes a slot.
                if (index < text.Length)
                {
                    text[index].SetText(splitted[i].Trim(' '));
                    text[index].SetSiblingIndex(siblilngIndex);
                    text[index].Enable();
                    siblilngIndex++;
                }
                
                index++;
            }

            for (int i = index; i < text.Length; i++)
            {
                text[i].SetText("");
                text[i].Disable();
            }

            // Rebuilds immediately only when this object has a LayoutGroup, so the new order and
            // sizes apply at once.
            if (GetComponent<LayoutGroup>())
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(GetComponent<RectTransform>());
            }
        }
        else
        {
            if (text.Length == 0)
            {
                return;
            }

            // Without separators, the whole string goes to the first slot and the other slots are
            // cleared and hidden.
            text[0].SetText(_text);
            for (int i = 1; i < text.Length; i++)
            {
                text[i].SetText("");
                text[i].Disable();
            }
        }
    }
}
