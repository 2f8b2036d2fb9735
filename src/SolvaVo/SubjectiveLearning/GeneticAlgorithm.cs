/*
 * Learns one score per feature from pairwise preferences with a genetic algorithm. Each training
 * example names a preferred feature index and a less preferred one, and a candidate's cost is the
 * fraction of examples it ranks wrongly. AddTrainingSet drops test examples, builds X and creates
 * a random, sorted starting population. Each Learn call then runs one generation in
 * GeneticAllInOne until the best cost falls to stopCost: drop the worst part of the sorted list,
 * refill it with children of the top survivors on several threads, mutate, rescore, sort and
 * restore the best candidate seen so far. Save writes the best scores into the feature set, and
 * CheckTrainingSet reports accuracy and the resulting feature ranking.
 */
using SolvaVo.MathUtils;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

namespace SolvaVo.SubjectiveLearning
{
	[Serializable]
	public class GeneticAlgorithm
	{
		/// <summary>
		/// NumberOfIterations returns this as is; Learn itself does not count iterations.
		/// </summary>
		public int numberOfIterations = 400;

		/// <summary>
		/// Target size; each generation refills the list back up to this count after selection.
		/// </summary>
		public int geneticPopulationSize = 100;
		/// <summary>
		/// Fraction kept each generation: with 100 members and 0.5, (1 - 0.5) * 100 = 50 are
		/// dropped from the end, and at least one is always dropped.
		/// </summary>
		public float geneticSelectionPercentage = 0.5f;
		/// <summary>
		/// Fraction of the survivors, counted from the front, that may be parents: with 50
		/// survivors and 0.5 that is the top 25, never fewer than 2.
		/// </summary>
		public float geneticCrossoverPercentage = 0.5f;
		/// <summary>
		/// Chance per member and generation of being mutated, survivors included.
		/// </summary>
		public float geneticMutationPercentage = 0.1f;
		public float geneticMutationNodePercentage = 0.1f;
		/// <summary>
		/// Mutation strength at progress 0 and 1; values in between are interpolated by
		/// GeneticMutationRandomValue.
		/// </summary>
		public float geneticMutationRandomValueStart = 0.1f;
		public float geneticMutationRandomValueEnd = 0.1f;
		private List<GeneticPopulation> geneticPopulation = new List<GeneticPopulation>();
		/// <summary>
		/// Learn reports Completed once the best cost is at or below this; cost is never negative,
		/// so the default 0 needs every training pair ranked correctly.
		/// </summary>
		public float stopCost;

		/// <summary>
		/// Threads started per generation; each handles every threadCountMax-th slot.
		/// </summary>
		public int threadCountMax = 4;

		/// <summary>
		/// One candidate: a column of feature scores and its cost, ordered by ascending cost so
		/// that index 0 is the best after Sort.
		/// </summary>
		public class GeneticPopulation : IComparable<GeneticPopulation>
		{
			public Matrix theta;
			public float cost;

			/// <summary>
			/// Only the dimensions of _theta are used; the values come from Matrix.RandomMatrix.
			/// </summary>
			public GeneticPopulation(Matrix _theta) {
				theta = Matrix.RandomMatrix(_theta.rows, _theta.cols);
			}

			public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random) {
				theta = new Matrix(first.theta, second.theta, random);
			}

			/// <summary>
			/// Same as the constructor above, but also passes a caller-owned System.Random, as the
			/// worker threads do.
			/// </summary>
			public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random, System.Random _local) {
				theta = new Matrix(first.theta, second.theta, random, _local);
			}

			/// <summary>
			/// Keeps the cost, so the copy needs no rescoring.
			/// </summary>
			public GeneticPopulation(GeneticPopulation copy) {
				theta = new Matrix(copy.theta);
				cost = copy.cost;
			}

			/// <summary>
			/// Counts examples whose preferred feature (column 0) does not score strictly above the
			/// other (column 1), divided by the row count: 4 pairs with one tie and one reversed
			/// give 2 / 4 = 0.5. AddTrainingSet rejects an empty set, so m is at least 1 there.
			/// </summary>
			public void ComputeCost(Matrix X) {
				int m = X.rows;
				cost = 0;
				for (int i = 0; i < m; i++) {
					float prediction = theta[(int) X[i, 0], 0];
					float sub = theta[(int)X[i, 1], 0];
					if (prediction <= sub) {
						cost += 1;
					}
				}
				cost /= m;
			}

			public void Randomize(float randomNodePercentage, float randomValue) {
				theta.Randomize01(randomNodePercentage, randomValue);
			}

			public void Randomize(float randomNodePercentage, float randomValue, System.Random _local) {
				theta.Randomize01(randomNodePercentage, randomValue, _local);
			}

			/// <summary>
			/// Ascending by cost; equal costs compare as equal.
			/// </summary>
			public int CompareTo(GeneticPopulation other) {
				if (cost == other.cost) {
					return 0;
				}
				if (cost < other.cost) {
					return -1;
				}
				return 1;
			}
		}

		/// <summary>
		/// Copy of the lowest-cost candidate seen so far, used to restore it if a generation loses
		/// it.
		/// </summary>
		GeneticPopulation bestGeneticPopulation;
		int m;  //number of tranning sets
		int n;  //number of features
		Matrix X;	//the tranning sets
		Matrix theta;	//the features

		/// <summary>
		/// Nothing to set up here; the real setup happens in AddTrainingSet.
		/// </summary>
		public bool InitLearning() {
			return true;
		}

		/// <summary>
		/// Scoring and sorting at the end matters: selection removes from the tail, so it needs the
		/// worst candidates last.
		/// </summary>
		private void InitializeGeneticPopulation() {
			geneticPopulation.Clear();
			for (int i = 0; i < geneticPopulationSize; i++) {
				geneticPopulation.Add(new GeneticPopulation(theta));
			}
			GeneticSelectBest();
		}

		/// <summary>
		/// Same removal as the selection step of GeneticAllInOne, for a list sorted by ascending
		/// cost.
		/// </summary>
		private void GeneticSelection() {
			int eliminate = (int) ((1.0f - geneticSelectionPercentage) * geneticPopulation.Count);
			if (eliminate <= 0) {
				eliminate = 1;
			}
			geneticPopulation.RemoveRange(geneticPopulation.Count - eliminate, eliminate);
		}

		/// <summary>
		/// One generation. Expects the list sorted by ascending cost on entry, which the initial
		/// GeneticSelectBest and the Sort at the end of each call keep true.
		/// </summary>
		private void GeneticAllInOne(float progress) {
			//Selection
			int eliminate = (int) ((1.0f - geneticSelectionPercentage) * geneticPopulation.Count);
			if (eliminate <= 0) {
				eliminate = 1;
			}
			geneticPopulation.RemoveRange(geneticPopulation.Count - eliminate, eliminate);

			//Crossover
			int crossoverNumber = Mathf.Max(2, (int) (geneticCrossoverPercentage * geneticPopulation.Count));
			// Checked before padding, so parent indices always point at survivors, never at the
			// null slots added next; the error return leaves the list short.
			if (crossoverNumber > geneticPopulation.Count) {
				Debug.LogError("GeneticCrossover ERROR");
				return;
			}
			// Null marks a slot for a worker thread to fill with a child.
			while (geneticPopulation.Count < geneticPopulationSize) {
				geneticPopulation.Add(null);
			}

			Thread[] threadArray = new Thread[threadCountMax];
			for (int i = 0; i < threadCountMax; i++) {
				// Copied so each lambda captures its own thread number instead of the shared loop
				// variable.
				int counter = i;
				threadArray[i] = new Thread(() => _ThreadGeneticPopulationAllInOne(progress, counter, threadCountMax, crossoverNumber));
				threadArray[i].Start();
			}
			// All workers must finish before sorting, since they write slots and costs.
			for (int i = 0; i < threadCountMax; i++) {
				threadArray[i].Join();
			}
			
			//Select Best
			geneticPopulation.Sort();
			// If this generation lost the best-ever candidate, the worst member gives way to a
			// copy of it at the front, keeping the list sorted and its size unchanged; otherwise
			// the record is updated.
			if (bestGeneticPopulation.cost < geneticPopulation[0].cost) {
				geneticPopulation.RemoveAt(geneticPopulation.Count - 1);
				geneticPopulation.Insert(0, new GeneticPopulation(bestGeneticPopulation));
			}
			else {
				bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
			}
		}

		/// <summary>
		/// Visits slots threadNumber, threadNumber + threadCount and so on (with 4 threads, thread
		/// 1 gets 1, 5, 9), so each slot has one writer; parents are read from the first
		/// crossoverNumber slots.
		/// </summary>
		private void _ThreadGeneticPopulationAllInOne(float progress, int threadNumber, int threadCount, int crossoverNumber) {
			int first = 0;
			int second = 0;
			// Adding the thread number keeps seeds distinct for threads started at the same tick.
			System.Random local = new System.Random((int)(threadNumber + DateTime.Now.Ticks));
			for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount) {
				if (geneticPopulation[i] == null) {
					// Draws two distinct parents; this needs crossoverNumber of at least 2, which
					// Mathf.Max guarantees.
					first = local.Next(0, crossoverNumber);
					second = local.Next(0, crossoverNumber);
					while (first == second) {
						first = local.Next(0, crossoverNumber);
						second = local.Next(0, crossoverNumber);
					}
					geneticPopulation[i] = new GeneticPopulation(geneticPopulation[first], geneticPopulation[second], (float)local.NextDouble(), local);
				}
				// Survivors may be mutated too, which is why every slot is rescored below.
				if (local.NextDouble() < geneticMutationPercentage) {
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress), local);
				}
				geneticPopulation[i].ComputeCost(X);
			}
		}

		/// <summary>
		/// Mathf.Lerp clamps progress to 0..1; with the default start and end of 0.1, the result is
		/// 0.1 at any progress.
		/// </summary>
		private float GeneticMutationRandomValue(float progress) {
			return Mathf.Lerp(geneticMutationRandomValueStart, geneticMutationRandomValueEnd, progress);
		}

		/// <summary>
		/// Single-threaded crossover: appends children of two distinct top-ranked parents until the
		/// list is back to geneticPopulationSize.
		/// </summary>
		private void GeneticCrossover() {
			int crossoverNumber = Mathf.Max(2, (int) (geneticCrossoverPercentage * geneticPopulation.Count));
			if (crossoverNumber > geneticPopulation.Count) {
				Debug.LogError("GeneticCrossover ERROR");
				return;
			}
			int first = 0;
			int second = 0;
			while (geneticPopulation.Count < geneticPopulationSize) {
				first = UnityEngine.Random.Range(0, crossoverNumber);
				second = UnityEngine.Random.Range(0, crossoverNumber);
				while (first == second) {
					first = UnityEngine.Random.Range(0, crossoverNumber);
					second = UnityEngine.Random.Range(0, crossoverNumber);
				}
				geneticPopulation.Add(new GeneticPopulation(geneticPopulation[first], geneticPopulation[second], UnityEngine.Random.Range(0.0f, 1.0f)));
			}
		}

		/// <summary>
		/// Mutation pass using the same slot striping as _ThreadGeneticPopulationAllInOne.
		/// </summary>
		private void _ThreadGeneticPopulationRandomize(float progress, int threadNumber, int threadCount) {
			for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount) {
				if (UnityEngine.Random.Range(0.0f, 1.0f) < geneticMutationPercentage) {
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
				}
			}
		}

		private void GeneticMutation(float progress) {
			for (int i = 0; i < geneticPopulation.Count; i++) {
				if (UnityEngine.Random.Range(0.0f, 1.0f) < geneticMutationPercentage) {
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
				}
			}
		}

		private void _ThreadGeneticPopulationComputeCost(int threadNumber, int threadCount) {
			for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount) {
				geneticPopulation[i].ComputeCost(X);
			}
		}

		/// <summary>
		/// Scores every candidate, sorts by ascending cost and keeps a copy of the first as the
		/// best so far.
		/// </summary>
		private void GeneticSelectBest() {
			for (int i = 0; i < geneticPopulation.Count; i++) {
				geneticPopulation[i].ComputeCost(X);
			}
			geneticPopulation.Sort();
			bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
		}

		/// <summary>
		/// Relies on index 0 being the best, which holds after any sort.
		/// </summary>
		private void CopyBestSelection() {
			theta = new Matrix(geneticPopulation[0].theta);
		}

		/// <summary>
		/// Row i stores the two feature indices of example i as floats; ComputeCost casts them back
		/// to int.
		/// </summary>
		private void InitializeX(int m, int n, SubjectiveTrainingSet trainingSet) {
			X = new Matrix(m, 2);
			for (int i = 0; i < m; i++) {
				X[i, 0] = trainingSet.examples[i].leftValue;	//better
				X[i, 1] = trainingSet.examples[i].rightValue;	//worst
			}
		}
		
		/// <summary>
		/// Only the n-by-1 shape of theta matters, since the population constructor reads just its
		/// dimensions.
		/// </summary>
		private void InitializeTheta(int m, int n, SubjectiveFeatureSet featureSet) {
			theta = new Matrix(n, 1);
			InitializeGeneticPopulation();
		}

		/// <summary>
		/// Test examples are left out, so they never affect cost. Returns false with the population
		/// unchanged when there are no training examples or no features.
		/// </summary>
		public bool AddTrainingSet(SubjectiveTrainingSet _trainingSet, SubjectiveFeatureSet featureSet) {
			SubjectiveTrainingSet trainingSet = new SubjectiveTrainingSet();
			for (int i = 0; i < _trainingSet.examples.Count; i++) {
				if (!_trainingSet.examples[i].isTestExample) {
					trainingSet.examples.Add(_trainingSet.examples[i]);
				}
			}
			m = trainingSet.examples.Count;
			if (m == 0) {
				return false;
			}
			n = featureSet.features.Count;
			if (n == 0) {
				return false;
			}
			InitializeX(m, n, trainingSet);
			InitializeTheta(m, n, featureSet);
			return true;
		}

		/// <summary>
		/// Needs a populated list from a successful AddTrainingSet. Progress only sets mutation
		/// strength.
		/// </summary>
		public SubjectiveLearningAlgorithm.LearnResult Learn(float progress) {
			if (geneticPopulation[0].cost <= stopCost) {
				return SubjectiveLearningAlgorithm.LearnResult.Completed;
			}
			GeneticAllInOne(progress);
			return SubjectiveLearningAlgorithm.LearnResult.Success;
		}

		/// <summary>
		/// Writes score i into feature i, so the feature set must still hold n features in the same
		/// order.
		/// </summary>
		public void Save(SubjectiveFeatureSet featureSet) {
			CopyBestSelection();
			for (int i = 0; i < n; i++) {
				featureSet.features[i].value = theta[i, 0];
			}
		}

		public int NumberOfIterations() {
			return numberOfIterations;
		}

		public void Print() {
		}

		/// <summary>
		/// Scores every example, test ones included, with the current theta and marks each one's
		/// correctPrediction. Returns an empty string when there are no examples or no theta. It
		/// overwrites m, n and X, so later Learn calls score against this whole set.
		/// </summary>
		public string CheckTrainingSet(SubjectiveTrainingSet trainingSet, SubjectiveFeatureSet featureSet) {
			StringBuilder result = new StringBuilder();
			m = trainingSet.examples.Count;
			if (m == 0) {
				return result.ToString();
			}
			if (theta == null) {
				return result.ToString();
			}
			n = theta.rows;
			if (n == 0) {
				return result.ToString();
			}
			InitializeX(m, n, trainingSet);
			float trainCorrect = 0;
			float trainCount = 0;
			float testCorrect = 0;
			float testCount = 0;
			for (int i = 0; i < m; i++) {
				if (trainingSet.examples[i].isTestExample) {
					testCount += 1;
				}
				else {
					trainCount += 1;
				}
				if (IsCorrectPrediction(i, n, X, theta, trainingSet)) {
					if (trainingSet.examples[i].isTestExample) {
						testCorrect += 1;
					}
					else {
						trainCorrect += 1;
					}
					trainingSet.examples[i].correctPrediction = true;
				}
				else {
					trainingSet.examples[i].correctPrediction = false;
				}
			}

			if (trainCount > 0) {
				// Counts become percentages: 3 correct of 4 gives 3 * (100 / 4) = 75.
				trainCorrect *= 100 / trainCount;
				result.Append("Correct train prediction: " + trainCorrect + "%\n");
			}
			if (testCount > 0) {
				testCorrect *= 100 / testCount;
				result.Append("Correct test prediction: " + testCorrect + "%\n");
			}

			// Sorts a copy so featureSet keeps its order. The ranking uses the values in
			// featureSet, which Save writes, not theta directly.
			List<SubjectiveFeature> sortedFeatureSet = new List<SubjectiveFeature>();
			foreach (SubjectiveFeature feature in featureSet.features) {
				sortedFeatureSet.Add(feature);
			}
			sortedFeatureSet.Sort();
			int rank = 1;
			result.Append("\nFeatures order:\n");
			foreach (SubjectiveFeature feature in sortedFeatureSet) {
				result.Append(rank + ". " + feature.name + " " + feature.value + "\n");
				rank += 1;
			}
			return result.ToString();
		}

		/// <summary>
		/// Correct only if the preferred feature scores strictly higher; a tie counts as wrong, as
		/// it does in ComputeCost.
		/// </summary>
		public bool IsCorrectPrediction(int trainingNumber, int n, Matrix X, Matrix theta, SubjectiveTrainingSet trainingSet) {
			int leftNumber = trainingSet.examples[trainingNumber].leftValue;  //index of left feature
			int rightNumber = trainingSet.examples[trainingNumber].rightValue;  //index of right feature
			float valueLeft = theta[leftNumber, 0];  //value of left feature
			float valueRight = theta[rightNumber, 0]; //value of right feature
			return valueLeft > valueRight;
		}
	}
}
