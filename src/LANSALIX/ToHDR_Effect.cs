/*
 * Edit-mode component that holds a shader reference. Its OnEnable is empty, so enabling it does
 * nothing here.
 */
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace LANSALIX
{
    [ExecuteInEditMode]
    public class ToHDR_Effect : MonoBehaviour
    {
        public Shader shader;
        void OnEnable()
        {
        }
    }
}
