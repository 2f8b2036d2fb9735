/*
 * Serializable wrapper that holds a single string value.
 */
using System;
using UnityEngine;


namespace SolvaVo.FreeBlades
{
	[Serializable]
	public class LevelNameValue{
		public string Value;
	}

}
