using UnityEngine;

public class Buff_IgnoreAttackKnockdown : MonoBehaviour
{
    ////////////////////////////////
    /// Unity Methods
    ////////////////////////////////
    private void Start() 
    {
    }

    // Update is called once per frame
    private void Update() 
    {
    }
}
