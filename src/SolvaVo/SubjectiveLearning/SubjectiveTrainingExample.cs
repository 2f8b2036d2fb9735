/*
 * Subjective training row holding a name, two integer values with a cost for each, a test flag and
 * a correctPrediction flag. The copy constructor carries every field across; all are value types
 * or strings, so the copy shares no mutable state with its source.
 */
using System;
using UnityEngine;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class SubjectiveTrainingExample
	{
		public string name = "Example";
		public int leftValue;
		public int rightValue;
		public float leftCost;
		public float rightCost;

		public bool correctPrediction = false;
		public bool isTestExample = false;

		public SubjectiveTrainingExample ()
		{
		}

		public SubjectiveTrainingExample (SubjectiveTrainingExample copy) 
		{
			Copy (copy);
		}

		void Copy(SubjectiveTrainingExample copy) 
		{
			this.name = copy.name;
			this.leftValue = copy.leftValue;
			this.rightValue = copy.rightValue;
			this.leftCost = copy.leftCost;
			this.rightCost = copy.rightCost;
			this.correctPrediction = copy.correctPrediction;
			this.isTestExample = copy.isTestExample;
		}

		public void Init (SubjectiveFeatureSet featureSet)
		{
		}

		public void RemoveFeature (int index)
		{
		}

		public void ReorderFeature(int previousIndex, int nextIndex){
		}
		
		public bool IsValid ()
		{
			return !string.IsNullOrEmpty (name);
		}
	}
}
