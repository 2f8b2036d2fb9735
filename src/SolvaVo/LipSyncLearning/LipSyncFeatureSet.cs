/*
 * Ordered feature list; Save writes theta row i into features[i].value, so positions must match
 * the order used in training.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.LipSyncLearning
{
	[Serializable]
	public class LipSyncFeatureSet
	{
		public List<LipSyncFeature> features = new List<LipSyncFeature> ();
	}
}
