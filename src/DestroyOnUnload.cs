/*
 * When this object is destroyed, it also destroys each listed object that sits in a different
 * scene, skipping null entries and objects in the same scene.
 */
using UnityEngine;

public class DestroyOnUnload : MonoBehaviour
{
    public GameObject[] Objects;

    void OnDestroy()
    {
        if(Objects == null || Objects.Length == 0)
        {
            return;
        }

        for (int i = 0; i < Objects.Length; i++)
        {
            if(Objects[i] != null && gameObject != null && gameObject.scene != Objects[i].scene)
            {
                Destroy(Objects[i]);
            }
        }
    }
}
