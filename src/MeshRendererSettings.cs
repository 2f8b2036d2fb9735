/*
 * Declares a component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class MeshRendererSettings : MonoBehaviour
{

}
