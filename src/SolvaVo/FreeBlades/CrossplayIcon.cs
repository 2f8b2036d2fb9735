/*
 * Shows its image when the crossplay value is nonzero and hides it when the value is zero.
 */
using UnityEngine;
using UnityEngine.UI;

using SolvaVo;

namespace SolvaVo.FreeBlades
{
    public class CrossplayIcon : MonoBehaviour
    {
        public Image image;

        public void SetCrossplay(int crossplay)
        {
            MassUtils.SetActive(image.gameObject, crossplay != 0);
        }
    }
}
