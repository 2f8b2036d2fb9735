/*
 * List of subjective training examples. Each feature-set change is forwarded with the same
 * arguments to every example in list order, and each call does nothing when the list is empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class SubjectiveTrainingSet
	{
		public List<SubjectiveTrainingExample> examples = new List<SubjectiveTrainingExample>();

		public void Init (SubjectiveFeatureSet featureSet)
		{
			foreach (SubjectiveTrainingExample example in examples)
			{
				example.Init(featureSet);
			}
		}

		public void RemoveFeature(int index)
		{
			foreach (SubjectiveTrainingExample example in examples)
			{
				example.RemoveFeature (index);
			}
		}

		public void ReorderFeature(int previousIndex, int nextIndex){
			foreach (SubjectiveTrainingExample example in examples) 
			{
				example.ReorderFeature (previousIndex, nextIndex);
			}
		}
	}
}
