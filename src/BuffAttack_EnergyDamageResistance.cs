using UnityEngine;

public class BuffAttack_EnergyDamageResistance : MonoBehaviour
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
