/*
 * Learning algorithm contract. It covers initialization, checking and adding training sets,
 * progress-driven Learn steps, iteration and cost queries, printing, and saving to a FeatureSet.
 */
using UnityEngine;

namespace SolvaVo.MachineLearning
{
	public interface MachineLearningInterface
	{
		bool InitLearning();
		bool AddTrainingSet(TrainingSet trainingSet);
		MachineLearningAlgorithm.LearnResult Learn(float progress);
		int NumberOfIterations();
		void Print();
		void Save(FeatureSet featureSet);
		string CheckTrainingSet(TrainingSet trainingSet);
		float GetActiveCost();
	}
}
