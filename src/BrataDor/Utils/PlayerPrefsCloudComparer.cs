/*
 * Declares one abstract Compare that yields a MassPackGameIcloud.SynchronizationResult.
 */
using UnityEngine;
using BrataDor;
using SolvaVo;

namespace BrataDor.Utils
{
	public abstract class PlayerPrefsCloudComparer
	{
		public abstract MassPackGameIcloud.SynchronizationResult Compare();
	}
}
