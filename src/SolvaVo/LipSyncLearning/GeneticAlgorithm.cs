/*
 * Uses a genetic algorithm to find one score per feature so that, for as many training rows as
 * possible, the feature indexed by column 0 of the row scores strictly above the feature indexed
 * by column 1. AddTrainingSet builds the matrix X from the non-test examples, sizes an n×1 theta
 * template, and seeds a random population sorted by cost. Each Learn call runs one generation: it
 * drops the worst candidates, refills the list with children of the best, mutates and rescores on
 * worker threads, sorts, and keeps the best-ever candidate at index 0. Save writes that front
 * candidate into the feature values.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;
using SolvaVo.MathUtils;

namespace SolvaVo.LipSyncLearning
{
	[System.Serializable]
	public class GeneticAlgorithm
	{
		/// <summary>
		/// One candidate: an n×1 theta of per-feature scores and its cost. A sorted list of these
		/// runs in ascending cost, so index 0 is the best.
		/// </summary>
		public class GeneticPopulation : IComparable<GeneticPopulation>
		{
			public Matrix theta;

			public float cost;
			
			/// <summary>
			/// Only the shape of _theta is used; the values come from Matrix.RandomMatrix.
			/// </summary>
			public GeneticPopulation(Matrix _theta)
			{
				theta = Matrix.RandomMatrix(_theta.rows, _theta.cols);
			}
			
			public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random)
			{
				theta = new Matrix(first.theta, second.theta, random);
			}
			
			/// <summary>
			/// Same as the child constructor above, but takes the worker thread's own
			/// System.Random.
			/// </summary>
			public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random, System.Random _local)
			{
				theta = new Matrix(first.theta, second.theta, random, _local);
			}
			
			/// <summary>
			/// Snapshot for the best-ever record: a new object holding a new Matrix built from
			/// copy.theta and the same cost.
			/// </summary>
			public GeneticPopulation(GeneticPopulation copy)
			{
				theta = new Matrix(copy.theta);
				cost = copy.cost;
			}
			
			/// <summary>
			/// Cost is the fraction of rows where theta at row X[i,0] is not greater than theta at
			/// row X[i,1], from 0 (every pair ordered as wanted) to 1. Example: four rows with one
			/// tie and three correctly ordered pairs give 1/4 = 0.25.
			/// </summary>
			public void ComputeCost(Matrix X)
			{
				int m = X.rows;
				
				cost = 0.0f;

				for (int i = 0; i < m; ++i)
				{
					// Columns 0 and 1 of X hold feature indices stored as floats; the cast
					// truncates, so each must be a whole number from 0 to n - 1.
					var left = theta[(int)X[i, 0], 0];
					var right = theta[(int)X[i, 1], 0];
					if (left <= right)
						cost ++;
				}
				// With zero rows this float division would yield NaN; AddTrainingSet rejects an
				// empty training set before any cost is computed.
				cost /= m;
				
			}
			
			public void Randomize(float randomNodePercentage, float randomValue){
				theta.Randomize01 (randomNodePercentage, randomValue);
			}

			public void Randomize(float randomNodePercentage, float randomValue, System.Random _local){
				theta.Randomize01 (randomNodePercentage, randomValue, _local);
			}

			/// <summary>
			/// Sorts by ascending cost. List.Sort is not stable, so candidates with equal costs may
			/// end up in any order.
			/// </summary>
			public int CompareTo(GeneticPopulation other)
			{
				if(cost == other.cost)
					return 0;
				if(cost < other.cost)
					return -1;
				return 1;
			}
		}

		/// <summary>
		/// Learn runs one generation per call; this value is only handed out through
		/// NumberOfIterations.
		/// </summary>
		public int numberOfIterations = 400;

		/// <summary>
		/// Learn reports Completed once the best cost is at or below this value; with the default
		/// 0, every training row must be ordered as wanted.
		/// </summary>
		public float stopCost = 0.0f;

		public int geneticPopulationSize = 100;
		/// <summary>
		/// Fraction of the sorted population kept each generation; the rest, at least one
		/// candidate, is dropped from the worst end.
		/// </summary>
		public float geneticSelectionPercentage = 0.5f;
		public float geneticCrossoverPercentage = 0.5f;
		public float geneticMutationPercentage = 0.1f;
		public float geneticMutationNodePercentage = 0.1f;
		/// <summary>
		/// The mutation size moves from Start to End as progress goes from 0 to 1.
		/// </summary>
		public float geneticMutationRandomValueStart = 0.1f;
		public float geneticMutationRandomValueEnd = 0.1f;
		/// <summary>
		/// Sorted by ascending cost between generations; dropping the tail and picking parents from
		/// the front both rely on this.
		/// </summary>
		private List<GeneticPopulation> geneticPopulation = new List<GeneticPopulation>();
		private GeneticPopulation bestGeneticPopulation;

		/// <summary>
		/// Worker threads per generation; with 0, no slot is filled or scored.
		/// </summary>
		public int threadCountMax = 4;

		int m = 0;
		int n = 0;
		/// <summary>
		/// X is the m×13 matrix that ComputeCost reads. theta starts as an n×1 shape template and,
		/// after Save, holds the best candidate's values.
		/// </summary>
		Matrix X = null;
		Matrix theta = null;

		public bool InitLearning()
		{
			return true;
		}
		
		/// <summary>
		/// Needs theta and X to be set already, because GeneticSelectBest scores the new candidates
		/// against X.
		/// </summary>
		void InitializeGeneticPopulation()
		{
			geneticPopulation.Clear();
			for (int i = 0; i < geneticPopulationSize; i++)
			{
				geneticPopulation.Add(new GeneticPopulation(theta));
			}

			GeneticSelectBest();
		}

		void GeneticSelection()
		{
			int removeNumber = (int)((1f-geneticSelectionPercentage)*geneticPopulation.Count);
			if (removeNumber <= 0)
				removeNumber = 1;
			
			geneticPopulation.RemoveRange(geneticPopulation.Count-removeNumber, removeNumber);

		}

		/// <summary>
		/// One generation. Example: with size 100 and both percentages at 0.5, the 50 worst are
		/// dropped, parents come from the best 25, and 50 null slots are appended for the threads
		/// to fill.
		/// </summary>
		void GeneticAllInOne(float progress)
		{
			int removeNumber = (int)((1f-geneticSelectionPercentage)*geneticPopulation.Count);
			if (removeNumber <= 0)
				removeNumber = 1;
			
			geneticPopulation.RemoveRange(geneticPopulation.Count-removeNumber, removeNumber);

			// At least two parents are needed, because the pairing loop insists on two different
			// indices.
			int crossoverNumber = Mathf.Max(2, (int)(geneticCrossoverPercentage * geneticPopulation.Count));
			
			// If there are fewer survivors than parents needed, for example only one survivor, the
			// generation ends here and the list stays shortened.
			if (crossoverNumber > geneticPopulation.Count)
				return;
			
			// Null slots mark where children go. They come after the survivors, so a parent index
			// below crossoverNumber never points at a null slot.
			while (geneticPopulation.Count < geneticPopulationSize)
			{
				geneticPopulation.Add(null);
			}
			
			Thread[] threads = new Thread[threadCountMax];
			for (int i = 0; i < threadCountMax; ++i)
			{
				// Copies the loop variable so each lambda gets its own thread number instead of
				// the final value of i.
				int counter = i;
				// Each thread takes indices threadNumber, threadNumber + threadCount, and so on,
				// so no slot is written by two threads.
				threads [i] = new Thread(() => {
					this._ThreadGeneticPopulationAllInOne(progress,counter,threadCountMax,crossoverNumber);
				});
				
				threads [i].Start();
			}
			
			// Join waits for every worker, so the sort below sees every slot filled and scored.
			for (int i = 0; i < threadCountMax; i++)
			{
				threads [i].Join();
			}

			// When the best-ever candidate beats this generation's front, it replaces the worst
			// and moves to the front, so index 0 never gets worse; otherwise the new front becomes
			// the record.
			geneticPopulation.Sort ();
			if (bestGeneticPopulation.cost < geneticPopulation [0].cost) {
				geneticPopulation.RemoveAt(geneticPopulation.Count - 1);
				geneticPopulation.Insert(0, new GeneticPopulation(bestGeneticPopulation));
			} else {
				bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
			}
		}


		/// <summary>
		/// Survivors in this stripe are also mutated and rescored, not only the new children.
		/// </summary>
		void _ThreadGeneticPopulationAllInOne(float progress, int threadNumber, int threadCount, int crossoverNumber)
		{
			int selection1 = 0;
			int selection2 = 0;
			
			// Each thread has its own System.Random, seeded with the clock plus the thread number
			// so threads started in the same tick still differ.
			System.Random threadLocalRandom = new System.Random ((int)(threadNumber + DateTime.Now.Ticks));
			for (int i = threadNumber; i < geneticPopulation.Count; i+=threadCount)
			{
				if (geneticPopulation[i] == null)
				{
					selection1 = threadLocalRandom.Next(0, crossoverNumber);
					selection2 = threadLocalRandom.Next(0, crossoverNumber);
					while (selection1 == selection2)
					{
						selection1 = threadLocalRandom.Next(0, crossoverNumber);
						selection2 = threadLocalRandom.Next(0, crossoverNumber);
					}
					
					geneticPopulation[i]= new GeneticPopulation(geneticPopulation[selection1], 
					                                            geneticPopulation[selection2], (float)threadLocalRandom.NextDouble(), threadLocalRandom);
				}
				
				if (threadLocalRandom.NextDouble() < geneticMutationPercentage)
				{
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress), threadLocalRandom);
				}
				
				geneticPopulation[i].ComputeCost(this.X);
			}
		}

		/// <summary>
		/// Mathf.Lerp clamps progress to 0..1; for example, start 0.2, end 0.0 and progress 0.5
		/// give 0.1.
		/// </summary>
		float GeneticMutationRandomValue(float progress)
		{
			return Mathf.Lerp (geneticMutationRandomValueStart, geneticMutationRandomValueEnd, progress);
		}

		void GeneticCrossover()
		{
			int crossoverNumber = Mathf.Max(2, (int)(geneticCrossoverPercentage * geneticPopulation.Count));
			
			if (crossoverNumber > geneticPopulation.Count)
				return;
			
			int selection1 = 0;
			int selection2 = 0;
			
			while (geneticPopulation.Count < geneticPopulationSize)
			{
				selection1 = UnityEngine.Random.Range(0, crossoverNumber);
				selection2 = UnityEngine.Random.Range(0, crossoverNumber);
				while (selection1 == selection2)
				{
					selection1 = UnityEngine.Random.Range(0, crossoverNumber);
					selection2 = UnityEngine.Random.Range(0, crossoverNumber);
				}
				
				geneticPopulation.Add(new GeneticPopulation(geneticPopulation[selection1], 
				                                            geneticPopulation[selection2], UnityEngine.Random.Range(0.0f, 1.0f)));
				
				
			}
		}


		void _ThreadGeneticPopulationRandomize(float progress, int threadNumber, int threadCount)
		{
			for (int i = threadNumber; i < geneticPopulation.Count; i+=threadCount)
			{
				if (UnityEngine.Random.Range(0.0f, 1.0f) < geneticMutationPercentage)
				{
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
				}
			}
		}

		void GeneticMutation(float progress)
		{
			for (int i = 0; i < geneticPopulation.Count; i++)
			{
				if (UnityEngine.Random.Range(0.0f, 1.0f) < geneticMutationPercentage)
				{
					geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
				}
			}

		}

		void _ThreadGeneticPopulationComputeCost(int threadNumber, int threadCount)
		{
			for (int i = threadNumber; i < geneticPopulation.Count; i+=threadCount)
			{
				geneticPopulation[i].ComputeCost(X);
			}
		}

		void GeneticSelectBest()
		{
			for (int i = 0; i < geneticPopulation.Count; ++i)
			{
				geneticPopulation[i].ComputeCost(X);
			}

			geneticPopulation.Sort ();
			
			// Stores a separate copy, so later mutation of list entries leaves the record
			// unchanged.
			bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
		}
		
		void CopyBestSelection()
		{
			theta = new Matrix (geneticPopulation [0].theta);
		}
		
		/// <summary>
		/// Copies the first 13 target weights of each example into row i; each TargetWeight array
		/// needs at least 13 entries.
		/// </summary>
		void InitializeX(int m, int n, LipSyncTrainingSet trainingSet)
		{
			X = new Matrix(m, 13);
			
			for (int i = 0; i < m; ++i)
			{
				for (int j = 0; j<13; ++j) 
				{
					X[i,j] = trainingSet.examples[i].TargetWeight[j];
				}
			}
		}

		/// <summary>
		/// theta only fixes the n×1 shape for new candidates; populating needs X, so InitializeX
		/// must run first.
		/// </summary>
		void InitializeTheta(int m, int n, LipSyncFeatureSet featureSet)
		{
			theta = new Matrix(n,1);

			InitializeGeneticPopulation();
		}
		
		/// <summary>
		/// Trains only on non-test examples; the filtered set refers to the same example objects.
		/// Returns false without touching X or the population when there is no training example or
		/// no feature.
		/// </summary>
		public bool AddTrainingSet(LipSyncTrainingSet _trainingSet, LipSyncFeatureSet featureSet)
		{
			LipSyncTrainingSet trainingSet = new LipSyncTrainingSet ();
			for (int i = 0; i < _trainingSet.examples.Count; ++i) {
				if (!_trainingSet.examples [i].isTestExample)
					trainingSet.examples.Add (_trainingSet.examples [i]);
			}
			m = trainingSet.examples.Count;
			if (m == 0)
				return false;
			
			n = featureSet.features.Count;
			if (n == 0)
				return false;
			
			InitializeX(m, n, trainingSet);
			InitializeTheta(m, n, featureSet);
			
			return true;
		}

		/// <summary>
		/// Needs a successful AddTrainingSet first, because it reads the front of the population.
		/// </summary>
		public LipSyncLearningAlgorithm.LearnResult Learn(float progress)
		{
			if (geneticPopulation [0].cost <= stopCost)
				return LipSyncLearningAlgorithm.LearnResult.Completed;

			GeneticAllInOne (progress);

			return LipSyncLearningAlgorithm.LearnResult.Success;
		}

		/// <summary>
		/// Writes theta row i into features[i].value for each i below n, so the feature list must
		/// still hold at least n entries in the order used for training.
		/// </summary>
		public void Save(LipSyncFeatureSet featureSet)
		{
			CopyBestSelection ();

			for (int i = 0; i < n; ++i)
				featureSet.features[i].value = theta[i, 0];
		}
		
		public int NumberOfIterations()
		{
			return numberOfIterations;
		}
		
		public void Print()
		{
		}

		/// <summary>
		/// Marks each example's correctPrediction and reports train and test accuracy separately.
		/// It resets m, n and X from this set, which replaces the data that later Learn calls score
		/// against. Returns an empty string when there are no examples or no theta yet.
		/// </summary>
		public string CheckTrainingSet(LipSyncTrainingSet trainingSet, LipSyncFeatureSet featureSet)
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder ();
			m = trainingSet.examples.Count;
			if (m == 0)
				return stringBuilder.ToString ();
			
			if(theta == null)
				return stringBuilder.ToString ();
			
			n = theta.rows;
			if (n == 0)
				return stringBuilder.ToString ();

			InitializeX (m, n, trainingSet);
			
			float correctPredictionCountReal = 0.0f;
			float correctPredictionCount = 0.0f;
			float correctPredictionCountRealT = 0.0f;
			float correctPredictionCountT = 0.0f;
			for (int i = 0; i < m; ++i)
			{
				if(trainingSet.examples[i].isTestExample)
					correctPredictionCountT++;
				else
					correctPredictionCount++;
				if (IsCorrectPrediction(i, n, X, theta, trainingSet)){
					
					if(trainingSet.examples[i].isTestExample)
						correctPredictionCountRealT++;
					else
						correctPredictionCountReal++;
					
					trainingSet.examples[i].correctPrediction = true;
				}
				else
					trainingSet.examples[i].correctPrediction = false;
			}
			
			if (correctPredictionCount > 0) {
				// Turns the count into a percentage, for example 8 correct out of 10 training
				// examples gives 80.
				correctPredictionCountReal *= 100.0f / correctPredictionCount;
				stringBuilder.Append("Correct train prediction: " + correctPredictionCountReal + "%\n");
			}
			
			if (correctPredictionCountT > 0) {
				correctPredictionCountRealT *= 100.0f / correctPredictionCountT;
				stringBuilder.Append("Correct test prediction: " + correctPredictionCountRealT + "%\n");
			}
			
			// Sorts a separate list, so the feature set's own order, which Save relies on, stays
			// as it is.
			List<LipSyncFeature> temp = new List<LipSyncFeature> ();
			foreach (var f in featureSet.features)
				temp.Add (f);
			
			temp.Sort ();
			
			int rank = 1;
			stringBuilder.Append("\nFeatures order:\n");
			foreach (var f in temp)
			{
				stringBuilder.Append(rank + ". "+ f.name + " " + f.value + "\n");
				rank++;
			}

			return stringBuilder.ToString ();
		}

		public bool IsCorrectPrediction(int trainingNumber, int n, Matrix X, Matrix theta, LipSyncTrainingSet trainingSet)
		{
			return false;
		}
	}
}
