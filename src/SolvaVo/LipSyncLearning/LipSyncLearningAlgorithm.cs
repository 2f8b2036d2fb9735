/*
 * Forwards each call to the algorithm chosen by algorithmType, and GeneticAlgorithm is the only
 * type. When the stored type matches no case, calls fall back to false, Failed, 0 or null, or do
 * nothing.
 */
using System;
using UnityEngine;
using SolvaVo;

namespace SolvaVo.LipSyncLearning
{
	[Serializable]
	public class LipSyncLearningAlgorithm {

		/// <summary>
		/// Failed comes only from the fallback here. Success means one generation ran, and
		/// Completed means the stop cost had already been reached.
		/// </summary>
		public enum LearnResult {
			Failed,
			Success,
			Completed
		}

		public enum AlgorithmType
		{
			GeneticAlgorithm
		}

		/// <summary>
		/// Serialized as an integer, so a value outside the enum reaches the fallbacks.
		/// </summary>
		public AlgorithmType algorithmType;

		public GeneticAlgorithm geneticAlgorithm = new GeneticAlgorithm();
		
		public bool InitLearning()
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				return geneticAlgorithm.InitLearning();
			}

			return false;
		}

		public bool AddTrainingSet(LipSyncTrainingSet trainingSet, LipSyncFeatureSet featureSet) {
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				return geneticAlgorithm.AddTrainingSet (trainingSet, featureSet);
			}
			
			return false;
		}

		public LearnResult Learn(float progress)
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				return geneticAlgorithm.Learn(progress);
			}
			
			return LearnResult.Failed;
		}
		
		public int NumberOfIterations()
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				return geneticAlgorithm.NumberOfIterations();
			}
			
			return 0;
		}
		
		public void Print()
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				geneticAlgorithm.Print();
				break;
			}
		}

		public void Save(LipSyncFeatureSet featureSet)
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				geneticAlgorithm.Save(featureSet);
				break;
			}
		}

		public string CheckTrainingSet(LipSyncTrainingSet trainingSet, LipSyncFeatureSet featureSet)
		{
			switch (algorithmType) {
			case AlgorithmType.GeneticAlgorithm:
				return geneticAlgorithm.CheckTrainingSet(trainingSet, featureSet);
			}

			return null;
		}
	}
}
