/*
 * One training row: a name, 13 target weights (GeneticAlgorithm reads the first two as feature
 * indices), a test flag that keeps the row out of training, and a correctPrediction flag set by
 * CheckTrainingSet.
 */
using System;
using UnityEngine;

namespace SolvaVo.LipSyncLearning
{
	[Serializable]
	public class LipSyncTrainingExample
	{
		public string name = "Example";
		public float[] TargetWeight = new float[13];
		public const int Size = 13;

		public bool correctPrediction = false;
		public bool isTestExample = false;

		public LipSyncTrainingExample ()
		{
		}

		public LipSyncTrainingExample (LipSyncTrainingExample copy) 
		{
			Copy (copy);
		}

		/// <summary>
		/// Allocates a new array so the copy shares no weights with its source; the source array
		/// needs at least Size entries.
		/// </summary>
		void Copy(LipSyncTrainingExample copy) 
		{
			this.name = copy.name;
			this.TargetWeight = new float[Size];

			for (int i = 0; i < Size; i++)
				this.TargetWeight[i] = copy.TargetWeight[i];
			
			this.correctPrediction = copy.correctPrediction;
			this.isTestExample = copy.isTestExample;
		}

		public void Init (LipSyncFeatureSet featureSet)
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
