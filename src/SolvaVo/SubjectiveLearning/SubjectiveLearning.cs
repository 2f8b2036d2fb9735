/*
 * Unity asset bundling algorithm settings, training pairs and features; feature edits are
 * forwarded to the training set so its feature indices stay aligned with the list. Adding a
 * feature reinitializes the training set, removal passes the index to both lists, and reordering
 * goes to the training set only.
 */
using UnityEngine;

namespace SolvaVo.SubjectiveLearning
{
	[CreateAssetMenu(menuName = "Subjective Learning/Standard Subjective Learning")]
	public class SubjectiveLearning : ScriptableObject
	{
		public SubjectiveLearningAlgorithm algorithm = new SubjectiveLearningAlgorithm();
		public SubjectiveTrainingSet trainingSet = new SubjectiveTrainingSet();
		public SubjectiveFeatureSet featureSet = new SubjectiveFeatureSet();

		public void Init() {
			trainingSet.Init(featureSet);
		}

		public void AddFeature() {
			featureSet.features.Add(new SubjectiveFeature());
			Init();
		}

		public void RemoveFeature(int index) {
			featureSet.features.RemoveAt(index);
			trainingSet.RemoveFeature(index);
		}

		public void ReorderFeature(int previousIndex, int nextIndex) {
			trainingSet.ReorderFeature(previousIndex, nextIndex);
		}
	}
}
