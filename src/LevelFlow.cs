/*
 * Component whose Start and Update methods are empty, so attaching it has no effect.
 */
using UnityEngine;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using TMPro;
using UnityEngine.SceneManagement;

public class LevelFlow : MonoBehaviour
{


    void Start()
    {
        
    }

    void Update()
    {
        
    }

}
