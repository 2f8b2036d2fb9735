/*
 * Asset that bundles a learning algorithm with its training and feature sets. Feature edits go
 * through here so that each training example receives the same index change as the feature list.
 */
using UnityEngine;

namespace SolvaVo.LipSyncLearning
{
	[CreateAssetMenu(menuName = "LipSync Learning/Standard LipSync Learning")]
	public class LipSyncLearning : ScriptableObject
	{
		public LipSyncLearningAlgorithm algorithm = new LipSyncLearningAlgorithm ();
		public LipSyncTrainingSet trainingSet = new LipSyncTrainingSet ();
		public LipSyncFeatureSet featureSet = new LipSyncFeatureSet();

		public void Init()
		{
			trainingSet.Init (featureSet);
		}
		
		public void AddFeature()
		{
			featureSet.features.Add (new LipSyncFeature());
			
			Init ();
		}
		
		public void RemoveFeature(int index)
		{
			featureSet.features.RemoveAt (index);
			trainingSet.RemoveFeature (index);
		}
		
		public void ReorderFeature(int previousIndex, int nextIndex){
			trainingSet.ReorderFeature (previousIndex, nextIndex);
		}



	}
}
