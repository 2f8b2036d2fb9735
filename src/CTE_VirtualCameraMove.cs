/*
 * Component whose Start and Update methods are empty, so attaching it has no effect.
 */
using UnityEngine;

public class CTE_VirtualCameraMove : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }
}
