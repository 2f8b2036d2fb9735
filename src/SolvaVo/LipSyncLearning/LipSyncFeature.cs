/*
 * A named feature score. Sorting a list of these puts the highest value first, and IsValid only
 * checks that the name is not null or empty.
 */
using System;
using UnityEngine;

namespace SolvaVo.LipSyncLearning
{
	[System.Serializable]
	public class LipSyncFeature : System.IComparable<LipSyncFeature>
	{
		public string name = "Feature";
		public float value = 0;
		
		public bool IsValid ()
		{
			return !string.IsNullOrEmpty (name);
		}
		
		public int CompareTo(LipSyncFeature other)
		{
			if(value == other.value)
				return 0;
			if(value > other.value)
				return -1;
			return 1;
		}
	}
}
