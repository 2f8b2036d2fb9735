/*
 * Shows StoryData's current mastered count as text whenever the object is enabled.
 */
using UnityEngine;
using TMPro;

namespace SolvaVo.FreeBlades
{
  public class MedalionsTotal : MonoBehaviour
  {
    public TextMeshProUGUI Textfield;

    void OnEnable()
    {
      Textfield.text = StoryData.GetMasteredCountCurrent().ToString();
    }
  }
}
