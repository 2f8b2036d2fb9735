/*
 * Forwards each call to the algorithm chosen by algorithmType, whose enum has a single value. When
 * the type matches no case, each method falls back to false, Failed, 0 or null, or does nothing.
 */
using System;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class SubjectiveLearningAlgorithm
	{
		public enum AlgorithmType
		{
			GeneticAlgorithm,
		}

		/// <summary>
		/// Success means one generation ran; Completed means the best cost had already reached
		/// stopCost, so no generation ran; Failed comes only from the fallback here.
		/// </summary>
		public enum LearnResult
		{
			Failed,
			Success,
			Completed
		}
		/// <summary>
		/// Serialized selector; a value outside the enum reaches the fallback branches.
		/// </summary>
		public AlgorithmType algorithmType;
		public GeneticAlgorithm geneticAlgorithm = new GeneticAlgorithm();
		
		public bool InitLearning() {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					return geneticAlgorithm.InitLearning();
				}
			}
			return false;
		}

		public bool AddTrainingSet(SubjectiveTrainingSet trainingSet, SubjectiveFeatureSet featureSet) {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					return geneticAlgorithm.AddTrainingSet(trainingSet, featureSet);
				}
			}
			return false;
		}

		public LearnResult Learn(float progress) {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					return geneticAlgorithm.Learn(progress);
				}
			}
			return LearnResult.Failed;
		}

		public int NumberOfIterations() {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					return geneticAlgorithm.NumberOfIterations();
				}
			}
			return 0;
		}

		public void Print() {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					geneticAlgorithm.Print();
					break;
				}
			}
		}

		public void Save(SubjectiveFeatureSet featureSet) {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					geneticAlgorithm.Save(featureSet);
					break;
				}
			}
		}
		
		public string CheckTrainingSet(SubjectiveTrainingSet trainingSet, SubjectiveFeatureSet featureSet) {
			switch (algorithmType) {
				case AlgorithmType.GeneticAlgorithm: {
					return geneticAlgorithm.CheckTrainingSet(trainingSet, featureSet);
				}
			}
			return null;
		}
	}
}
