/*
 * Level asset created from the Scene Set menu, holding two name strings and a start-fade flag.
 */
using UnityEngine;
using SolvaVo;

 [CreateAssetMenu(menuName = "Scene Set")]
public class SceneSet : ScriptableObject
{
    [Tooltip("Kodowa nazwa levelu w Level Flow")]
    public string flowName;
    [Tooltip("Nazwa stanu levelu w Save")]
    public string questName;
    [Tooltip("Czy level ma startować od czarnego ekranu")]
    public bool fadeOutOnStart = false;
}
