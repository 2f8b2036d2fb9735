/*
 * Applies the hero cloth video setting once, in Start. When it is on, every assigned Cloth
 * component is enabled and every assigned physics object is activated; when it is off, both are
 * turned off. The setting is read only at Start, so a later change reaches a character only when a
 * new instance starts.
 */
using SolvaVo.FreeBlades;
using UnityEngine;



/// <summary>
/// for enabling skeleton graphics for example
/// </summary>
public class CharacterSettingsEnabler : MonoBehaviour
{
    public GameObject[] PhysicsObjects;
    public Cloth[] ClothComponents;

    void Start()
    {
        if (Settings.Values.Video_HeroCloths)
        {
            for (int i = 0; i < ClothComponents.Length; i++)
            {
                // Unity's object test skips unassigned and destroyed entries alike.
                if (ClothComponents[i])
                {
                    ClothComponents[i].enabled = true;
                }
            }

            for (int i = 0; i < PhysicsObjects.Length; i++)
            {
                if (PhysicsObjects[i])
                {
                    PhysicsObjects[i].SetActive(true);
                }
            }
        }
        else
        {
            for (int i = 0; i < ClothComponents.Length; i++)
            {
                if (ClothComponents[i])
                {
                    ClothComponents[i].enabled = false;
                }
            }

            for (int i = 0; i < PhysicsObjects.Length; i++)
            {
                if (PhysicsObjects[i])
                {
                    PhysicsObjects[i].SetActive(false);
                }
            }
        }
    }
}
