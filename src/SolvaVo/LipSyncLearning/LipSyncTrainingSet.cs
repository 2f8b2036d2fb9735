/*
 * List of training examples. Init, RemoveFeature and ReorderFeature pass the same arguments to
 * each example in list order, and do nothing when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.LipSyncLearning
{
	[Serializable]
	public class LipSyncTrainingSet
	{
		public List<LipSyncTrainingExample> examples = new List<LipSyncTrainingExample>();

		public void Init (LipSyncFeatureSet featureSet)
		{
			foreach (LipSyncTrainingExample example in examples)
			{
				example.Init(featureSet);
			}
		}

		public void RemoveFeature(int index)
		{
			foreach (LipSyncTrainingExample example in examples)
			{
				example.RemoveFeature (index);
			}
		}

		public void ReorderFeature(int previousIndex, int nextIndex){
			foreach (LipSyncTrainingExample example in examples) 
			{
				example.ReorderFeature (previousIndex, nextIndex);
			}
		}
	}
}
