/*
 * Trains a fully connected feed-forward network on a TrainingSet, fitting one weight matrix per
 * layer either by a multi-threaded genetic search or by full-batch backpropagation with gradient
 * descent. AddTrainingSet must run first: it drops test examples, normalizes inputs into X with a
 * leading ones column, copies targets into y, builds per-example weights and random layer
 * matrices, then seeds the chosen algorithm. Learn is then called repeatedly with a progress
 * value, and GetActiveCost reports the current best cost. Save copies the best matrices into theta
 * and flattens them, with the normalization data, into saveData. CheckTrainingSet reloads X and y
 * from another set and scores theta against it.
 */
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System;

using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Mathf = UnityEngine.Mathf;

using SolvaVo.MathUtils;

namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class NeuralNetwork : MachineLearningInterface
    {
        /// <summary>
        /// Genetic settings, in order: the population size restored each generation, the fraction
        /// kept after culling the worst, the fraction of survivors eligible as parents, the chance
        /// an individual mutates, the chance that each element of a mutating individual changes,
        /// and the mutation amplitude at progress 0 and at progress 1.
        /// </summary>
        public int geneticPopulationSize = 100;
        public float geneticSelectionPercentage = 0.5f;
        public float geneticCrossoverPercentage = 0.5f;
        public float geneticMutationPercentage = 0.1f;
        public float geneticMutationNodePercentage = 0.1f;
        public float geneticMutationRandomValueStart = 0.1f;
        public float geneticMutationRandomValueEnd = 0.1f;

        /// <summary>
        /// Kept sorted by ascending cost after each generation, so index 0 is the cheapest network;
        /// each worker thread writes only to its own stride of indices.
        /// </summary>
        private List<GeneticPopulation> geneticPopulation = new List<GeneticPopulation>();
        /// <summary>
        /// Deep copy of the cheapest network seen so far, so later mutation of list members cannot
        /// alter it.
        /// </summary>
        private GeneticPopulation bestGeneticPopulation;

        /// <summary>
        /// Single network updated in place by backpropagation; it starts from fresh random values,
        /// not from theta's values.
        /// </summary>
        private Backpropagation bestBackpropagationPopulation;

        /// <summary>
        /// One entry per hidden layer giving its neuron count; AddTrainingSet sets t to Count + 1
        /// weight matrices, so an empty list gives a direct input-to-output layer.
        /// </summary>
        public List<int> hiddenLayerSize = new List<int>();

        // TRAIN

        public AlgorithmType algorithmType;

        public CostFunctionType costFunctionType;

        /// <summary>
        /// Learning rate: scales each gradient step and enters lambdaComputed.
        /// </summary>
        public float alpha = 0.1f;

        public int numberOfIterations = 400;

        public float lambda = 0.1f;

        /// <summary>
        /// Genetic learning reports Completed once the best cost is at or below this value;
        /// backpropagation never checks it.
        /// </summary>
        public float stopCost = 2.0f;

        /// <summary>
        /// Number of threads started per genetic generation; each handles the list indices equal to
        /// its number modulo this count.
        /// </summary>
        public int threadCountMax = 4;

        // TRAINING DATA

        private int n;
        /// <summary>
        /// p is the output count per example and n, above, the input feature count; both are read
        /// from the first example.
        /// </summary>
        private int p;
        /// <summary>
        /// Number of training examples after test examples are dropped.
        /// </summary>
        private int m;

        /// <summary>
        /// Number of weight matrices: hidden layers plus one.
        /// </summary>
        private int t;

        /// <summary>
        /// m by n + 1 inputs: column 0 is all ones for the bias, and the rest are normalized by mu
        /// and sigma.
        /// </summary>
        private Matrix X;
        /// <summary>
        /// m by p target outputs.
        /// </summary>
        private Matrix y;
        /// <summary>
        /// m by 1 per-example weights, built in InitializeWeight.
        /// </summary>
        private Matrix weight;
        /// <summary>
        /// p by 1 sums of each output column over the training examples.
        /// </summary>
        private Matrix hypothesisWeight;
        /// <summary>
        /// Per-feature offset subtracted before dividing by sigma; Save copies both mu and sigma
        /// into saveData.
        /// </summary>
        private float[] mu;
        /// <summary>
        /// Per-feature divisor, never below 1, which keeps the division in InitializeX defined.
        /// </summary>
        private float[] sigma;

        /// <summary>
        /// Same shapes as theta: row 0 holds 1 and every other row holds 1 - alpha * lambda / m.
        /// </summary>
        private Matrix[] lambdaMatrix;

        // RESULT

        private Matrix[] theta;

        /// <summary>
        /// Filled by Save with n, p, mu, sigma, the feature ids, the cost type and the flattened
        /// theta.
        /// </summary>
        public NeuralNetworkSaveData saveData = new NeuralNetworkSaveData();

        /// <summary>
        ///  Backpropagation 
        /// </summary>

        private void Backpropagation_Initialize()
        {
            // Copies only the layer shapes from theta; the values are drawn anew by
            // NeuralRandomMatrix.
            bestBackpropagationPopulation = new Backpropagation(t, theta);
        }

        /// <summary>
        /// One full-batch step over all m examples: forward pass, error terms, then the weight
        /// update. They must run in this order because each uses the arrays the previous one
        /// stored. It always returns Success, so the run ends only when the caller stops iterating.
        /// </summary>
        public MachineLearningAlgorithm.LearnResult Backpropagation_Learn(float progress)
        {
            bestBackpropagationPopulation.FeedForward(X, y, t, weight, costFunctionType);
            bestBackpropagationPopulation.BackpropagationStep(X, y, t, weight, costFunctionType);
            bestBackpropagationPopulation.GradientDescent(X, y, t, weight, alpha);

            return MachineLearningAlgorithm.LearnResult.Success;
        }

        private void Backpropagation_CopyBestSelection()
        {
            // Deep copies, so later training steps do not change the saved theta.
            for (int layer = 0; layer < t; layer++)
                theta[layer] = new Matrix(bestBackpropagationPopulation.theta[layer]);
        }

        private float Backpropagation_GetActiveCost()
        {
            // Cost of the current backpropagation weights over the training set.
            return ComputeCost(X, y, t, bestBackpropagationPopulation.theta, null, costFunctionType);
        }

        /// <summary>
        /// Genetic Algorithm
        /// </summary>

        private void GeneticSelection()
        {
            // Culls the worst entries and assumes the list is sorted ascending. With 100 entries
            // and geneticSelectionPercentage 0.5, 50 are removed; at least one entry is always
            // removed.
            int geneticRemoveWorstElements = (int)((1.0f - geneticSelectionPercentage) * geneticPopulation.Count);

            if (geneticRemoveWorstElements <= 0)
                geneticRemoveWorstElements = 1;

            geneticPopulation.RemoveRange(geneticPopulation.Count - geneticRemoveWorstElements, geneticRemoveWorstElements);
        }

        private void GeneticAllInOne(float progress)
        {
            // Culls the tail of the sorted list as GeneticSelection does: 100 entries at 0.5 leave
            // 50 survivors, and at least one entry goes.
            int geneticRemoveWorstElements = (int)((1.0f - geneticSelectionPercentage) * geneticPopulation.Count);

            if (geneticRemoveWorstElements <= 0)
                geneticRemoveWorstElements = 1;

            geneticPopulation.RemoveRange(geneticPopulation.Count - geneticRemoveWorstElements, geneticRemoveWorstElements);

            // Parents come only from the first crossoverNumber survivors, which are the cheapest;
            // 50 survivors at 0.5 give 25. The floor of 2 lets a worker always find two different
            // parents.
            int crossoverNumber = Mathf.Max(2, (int)(geneticCrossoverPercentage * geneticPopulation.Count));

            // Happens when fewer than two survivors remain; the generation is then skipped and the
            // list stays short.
            if (crossoverNumber > geneticPopulation.Count)
            {
                Debug.LogError("GeneticCrossover ERROR");
                return;
            }

            // Null slots mark the children still to be bred. Survivors keep indices below the old
            // count, so parents drawn from the first crossoverNumber indices are never null.
            while (geneticPopulation.Count < geneticPopulationSize)
                geneticPopulation.Add(null);

            // Workers split the list by stride, and all of them are joined before the sort,
            // because sorting while they write would shuffle indices under them.
            Thread[] _thread = new Thread[threadCountMax];
            for (int threadNumber = 0; threadNumber < threadCountMax; threadNumber++)
            {
                // Copy of the loop variable, since a lambda capturing threadNumber itself would
                // see its later values.
                int counter = threadNumber;
                _thread[threadNumber] = new Thread(() => { _ThreadGeneticPopulationAllInOne(progress, counter, threadCountMax, crossoverNumber); });
                _thread[threadNumber].Start();
            }
            for (int threadNumber = 0; threadNumber < threadCountMax; threadNumber++)
            {
                _thread[threadNumber].Join();
            }

            // Orders by cost so index 0 is the cheapest network of this generation.
            geneticPopulation.Sort();

            // Elitism: if this generation's best is worse than the best ever seen, the worst entry
            // is dropped and a copy of the old best is put at the front, which keeps both the list
            // size and the sort order. Otherwise the stored best is replaced by a copy of the new
            // leader.
            if (bestGeneticPopulation.cost < geneticPopulation[0].cost)
            {
                geneticPopulation.RemoveAt(geneticPopulation.Count - 1);
                geneticPopulation.Insert(0, new GeneticPopulation(bestGeneticPopulation));
            }
            else
            {
                // Copy value, because we need bestGeneticPopulation
                bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
            }
        }

        /// <summary>
        /// Worker for one generation that visits indices threadNumber, threadNumber + threadCount,
        /// and so on. Empty slots become crossovers of two distinct parents, any entry, survivors
        /// included, may then mutate, and every visited entry has its cost recomputed.
        /// </summary>
        private void _ThreadGeneticPopulationAllInOne(float progress, int threadNumber, int threadCount, int crossoverNumber)
        {
            int first = 0;
            int second = 0;
            // Each worker owns its System.Random, because one instance must not be shared across
            // threads; the thread number is added to the tick-based seed.
            System.Random _local = new System.Random((int)(threadNumber + System.DateTime.Now.Ticks));

            for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount)
            {
                if (geneticPopulation[i] == null)
                {
                    first = _local.Next(0, crossoverNumber);
                    second = _local.Next(0, crossoverNumber);

                    // Redraws both indices until they differ; crossoverNumber is at least 2, so
                    // the loop ends.
                    while (first == second)
                    {
                        first = _local.Next(0, crossoverNumber);
                        second = _local.Next(0, crossoverNumber);
                    }

                    // The random weight is the chance that each element comes from the first
                    // parent.
                    geneticPopulation[i] = new GeneticPopulation(geneticPopulation[first], geneticPopulation[second], (float)_local.NextDouble(), _local);
                }

                // About geneticMutationPercentage of the visited entries mutate; the amplitude
                // follows progress.
                if (_local.NextDouble() < geneticMutationPercentage)
                {
                    geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress), _local);
                }

                geneticPopulation[i].ComputeCost(X, y, weight, costFunctionType);
            }
        }

        /// <summary>
        /// Mathf.Lerp clamps progress to 0..1; with start 0.5 and end 0.1, progress 0.5 gives 0.3.
        /// </summary>
        private float GeneticMutationRandomValue(float progress)
        {
            return Mathf.Lerp(geneticMutationRandomValueStart, geneticMutationRandomValueEnd, progress);
        }

        /// <summary>
        /// Single-threaded breeding on UnityEngine.Random that appends children until the list
        /// reaches geneticPopulationSize. The int Random.Range excludes its upper bound, so parents
        /// are indices 0 to crossoverNumber - 1. Children have no cost until ComputeCost runs.
        /// </summary>
        private void GeneticCrossover()
        {
            int crossoverNumber = Mathf.Max(2, (int)(geneticCrossoverPercentage * geneticPopulation.Count));

            if (crossoverNumber > geneticPopulation.Count)
            {
                Debug.LogError("GeneticCrossover ERROR");
                return;
            }

            int first = 0;
            int second = 0;
            while (geneticPopulation.Count < geneticPopulationSize)
            {
                first = Random.Range(0, crossoverNumber);
                second = Random.Range(0, crossoverNumber);

                while (first == second)
                {
                    first = Random.Range(0, crossoverNumber);
                    second = Random.Range(0, crossoverNumber);
                }

                geneticPopulation.Add(new GeneticPopulation(geneticPopulation[first], geneticPopulation[second], Random.Range(0.0f, 1.0f)));
            }
        }

        /// <summary>
        /// Mutation pass over this thread's stride of indices.
        /// </summary>
        private void _ThreadGeneticPopulationRandomize(float progress, int threadNumber, int threadCount)
        {
            for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount)
            {
                if (Random.Range(0.0f, 1.0f) < geneticMutationPercentage)
                {
                    geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
                }
            }
        }

        /// <summary>
        /// Mutates each entry in turn with probability geneticMutationPercentage; costs stay stale
        /// until they are recomputed.
        /// </summary>
        private void GeneticMutation(float progress)
        {
            int populationSize = geneticPopulation.Count;
            for (int i = 0; i < populationSize; i++)
            {
                if (Random.Range(0.0f, 1.0f) < geneticMutationPercentage)
                {
                    geneticPopulation[i].Randomize(geneticMutationNodePercentage, GeneticMutationRandomValue(progress));
                }
            }
        }

        /// <summary>
        /// Recomputes the costs of the entries at this thread's stride.
        /// </summary>
        private void _ThreadGeneticPopulationComputeCost(int threadNumber, int threadCount)
        {
            for (int i = threadNumber; i < geneticPopulation.Count; i += threadCount)
            {
                geneticPopulation[i].ComputeCost(X, y, weight, costFunctionType);
            }

        }

        /// <summary>
        /// Costs every entry, sorts ascending and stores a copy of the cheapest entry as the best
        /// so far.
        /// </summary>
        private void GeneticSelectBest()
        {
            for (int i = 0; i < geneticPopulation.Count; i++)
                geneticPopulation[i].ComputeCost(X, y, weight, costFunctionType);

            geneticPopulation.Sort();

            // Copy value, because we need bestGeneticPopulation
            bestGeneticPopulation = new GeneticPopulation(geneticPopulation[0]);
        }

        /// <summary>
        /// Starts geneticPopulationSize random networks with theta's layer shapes. It needs X, y
        /// and weight to be built already, because GeneticSelectBest costs the networks at once.
        /// </summary>
        private void GeneticAlgorithm_Initialize()
        {
            geneticPopulation.Clear();
            for (int i = 0; i < geneticPopulationSize; i++)
                geneticPopulation.Add(new GeneticPopulation(t, theta));

            GeneticSelectBest();
        }

        public MachineLearningAlgorithm.LearnResult GeneticAlgorithm_Learn(float progress)
        {
            // The list is sorted after every generation, so index 0 holds the best cost.
            if (geneticPopulation[0].cost <= stopCost)
            {
                return MachineLearningAlgorithm.LearnResult.Completed;
            }

            GeneticAllInOne(progress);

            return MachineLearningAlgorithm.LearnResult.Success;
        }

        private void GeneticAlgorithm_CopyBestSelection()
        {
            // After a generation, index 0 is never costlier than the best ever seen, because of
            // the elitism step.
            for (int layer = 0; layer < t; layer++)
                theta[layer] = new Matrix(geneticPopulation[0].theta[layer]);
        }

        private float GeneticAlgorithm_GetActiveCost()
        {
            // Returns 0 before the genetic population has been initialized.
            if (bestGeneticPopulation != null)
                return bestGeneticPopulation.cost;

            return 0.0f;
        }

        public bool InitLearning()
        {
            return true;
        }

        /// <summary>
        /// For each feature, computes the mean over the m examples as mu and the value range as
        /// sigma. A range below 1 is raised to 1, and a feature whose values all lie in [-1, 1]
        /// gets mu 0 and sigma 1, so it is left as it is. Example: values 2, 4 and 9 give mu 5 and
        /// sigma 7, so 9 becomes 0.571; values 3 and 3.5 give mu 3.25 and sigma 1.
        /// </summary>
        private void InitializeMuAndSigma(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            mu = new float[n];
            sigma = new float[n];

            float[] amin = new float[n];
            float[] amax = new float[n];
            float x;
            float max_min;

            for (int p1 = 0; p1 < m; p1++)
            {
                for (int p2 = 0; p2 < n; p2++)
                {
                    x = trainingSet.examples[p1].x[p2];
                    mu[p2] += x;
                    // The first example seeds the minimum and maximum.
                    if (p1 == 0)
                    {
                        amin[p2] = x;
                        amax[p2] = x;
                    }
                    else
                    {
                        if (amin[p2] > x)
                            amin[p2] = x;
                        if (amax[p2] < x)
                            amax[p2] = x;
                    }
                }
            }

            //also we need find mu and sigma

            for (int p1 = 0; p1 < n; p1++)
            {
                //find mu
                mu[p1] /= m;

                //find sigma
                max_min = amax[p1] - amin[p1];
                if (max_min < 1)
                {
                    max_min = 1;
                }
                // Checked after the range floor, so it overrides both mu and sigma.
                if (amax[p1] <= 1 && amax[p1] >= -1 && amin[p1] <= 1 && amin[p1] >= -1)
                {
                    //for example [1,0,1,0,1,0,0,0,1,0,1,0,0,0,1,0,1,0,0]
                    max_min = 1;
                    mu[p1] = 0;
                }
                sigma[p1] = max_min;
            }
        }

        /// <summary>
        /// Builds X with a bias column of ones and the features scaled as (x - mu) / sigma; mu and
        /// sigma must already exist for all n features.
        /// </summary>
        private void InitializeX(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            X = new Matrix(m, n + 1);

            for (int p1 = 0; p1 < m; p1++)
            {
                X[p1, 0] = 1;
            }
            for (int p1 = 0; p1 < m; p1++)
            {
                for (int p2 = 0; p2 < n; p2++)
                {
                    X[p1, p2 + 1] = (trainingSet.examples[p1].x[p2] - mu[p2]) / sigma[p2];
                }
            }
        }

        /// <summary>
        /// hypothesisWeight[k] sums output k over all examples, and each example gets 1 over the
        /// dot product of its outputs with those sums. For one-hot outputs this is 1 over the size
        /// of the example's class: if 30 of 100 examples are in class 0, each of them gets 1/30. An
        /// example whose dot product is 0 or less keeps weight 0.
        /// </summary>
        private void InitializeWeight(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            hypothesisWeight = new Matrix(p, 1);
            for (int p1 = 0; p1 < m; p1++)
                for (int p2 = 0; p2 < p; p2++)
                    hypothesisWeight[p2, 0] += trainingSet.examples[p1].y[p2];

            weight = new Matrix(m, 1);
            float sum = 0;
            for (int p1 = 0; p1 < m; p1++)
            {
                sum = 0;
                for (int p2 = 0; p2 < p; p2++)
                    sum += hypothesisWeight[p2, 0] * trainingSet.examples[p1].y[p2];

                if (sum > 0)
                    weight[p1, 0] = 1.0f / sum;
            }
        }

        /// <summary>
        /// Copies the targets into an m by p matrix.
        /// </summary>
        private void InitializeY(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            y = new Matrix(m, p);

            for (int p2 = 0; p2 < p; p2++)
            {
                for (int p1 = 0; p1 < m; p1++)
                {
                    y[p1, p2] = trainingSet.examples[p1].y[p2];
                }
            }
        }

        /// <summary>
        /// Creates one random matrix per layer, shaped inputs + 1 (for the bias row) by outputs,
        /// plus a matching lambda matrix, then seeds the chosen algorithm from these shapes.
        /// Example: n 25, hidden [10] and p 5 give theta matrices of 26 by 10 and 11 by 5; with no
        /// hidden layer there is a single 26 by 5 matrix.
        /// </summary>
        private void InitializeTheta(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            lambdaMatrix = new Matrix[t];

            // With alpha 0.1, lambda 0.1 and m 100 this is 0.9999.
            float lambdaComputed = 1 - alpha * lambda / m;
            theta = new Matrix[t];
            int rows;
            int cols;
            for (int layer = 0; layer < t; layer++)
            {
                //generate theta
                if ((t - 1) == 0)
                {
                    //for example if you don't have hidden layer, if you have only 2 Arrays [X:25|Y:5]
                    rows = n + 1;
                    cols = p;
                }
                else if (layer == 0)
                {
                    rows = n + 1;
                    cols = hiddenLayerSize[layer];
                }
                else if (layer == (t - 1)) //if is last t(theta layer)
                {
                    rows = hiddenLayerSize[layer - 1] + 1;
                    cols = p;
                }
                else
                {
                    rows = hiddenLayerSize[layer - 1] + 1;
                    cols = hiddenLayerSize[layer];
                }

                theta[layer] = Matrix.NeuralRandomMatrix(rows, cols);

                lambdaMatrix[layer] = new Matrix(rows, cols);

                for (int p2 = 0; p2 < cols; p2++)
                {
                    // Row 0 multiplies the bias inputs, and it gets 1 instead of the lambda
                    // factor.
                    lambdaMatrix[layer][0, p2] = 1;
                    for (int p1 = 1; p1 < rows; p1++)
                    {
                        lambdaMatrix[layer][p1, p2] = lambdaComputed;
                    }
                }
            }

            // Must come last, because the genetic start costs its networks against X, y and
            // weight.
            switch (algorithmType)
            {
                case AlgorithmType.GeneticAlgorithm: GeneticAlgorithm_Initialize(); break;
                case AlgorithmType.Backpropagation: Backpropagation_Initialize(); break;
                default: break;
            }
        }

        /// <summary>
        /// For each row, takes the column where y is largest, the first one on ties, and adds the
        /// squared difference between A and y in that column.
        /// </summary>
        private static float BestPrediction(Matrix A, Matrix y)
        {
            float sum_error = 0;

            int selectProb1;
            float maxProb1;
            float val;
            float error;
            for (int p1 = 0; p1 < y.rows; p1++)
            {
                selectProb1 = 0;
                maxProb1 = y[p1, 0];
                for (int p2 = 1; p2 < y.cols; p2++)
                {
                    val = y[p1, p2];
                    if (val > maxProb1)
                    {
                        maxProb1 = val;
                        selectProb1 = p2;
                    }
                }

                error = A[p1, selectProb1] - y[p1, selectProb1];
                sum_error += error * error;
            }

            return sum_error;
        }

        /// <summary>
        /// Keeps only the examples not flagged isTestExample, and returns false when none remain or
        /// when the first one has no inputs or no outputs. Every example is assumed to have the
        /// same sizes as the first. The Initialize calls depend on their order: mu and sigma come
        /// before X, and X, y and weight come before theta, which starts the algorithm.
        /// </summary>
        public bool AddTrainingSet(TrainingSet _trainingSet)
        {
            TrainingSet trainingSet = new TrainingSet();

            for (int i = 0; i < _trainingSet.examples.Count; i++)
            {
                if (!_trainingSet.examples[i].isTestExample)
                    trainingSet.examples.Add(_trainingSet.examples[i]);
            }

            m = trainingSet.examples.Count;

            if (m == 0)
                return false;

            n = trainingSet.examples[0].x.Count;

            if (n == 0)
                return false;

            p = trainingSet.examples[0].y.Count;

            if (p == 0)
                return false;

            //calc hidden layers
            t = hiddenLayerSize.Count + 1;

            InitializeMuAndSigma(m, n, p, t, trainingSet);
            InitializeX(m, n, p, t, trainingSet);
            InitializeY(m, n, p, t, trainingSet);
            InitializeWeight(m, n, p, t, trainingSet);
            InitializeTheta(m, n, p, t, trainingSet);

            return true;
        }

        /// <summary>
        /// Runs one iteration of the chosen algorithm; progress, expected in 0..1, only sets the
        /// genetic mutation amplitude. An unknown algorithm type returns Success without doing any
        /// work.
        /// </summary>
        public MachineLearningAlgorithm.LearnResult Learn(float progress)
        {
            MachineLearningAlgorithm.LearnResult learnResult = MachineLearningAlgorithm.LearnResult.Success;

            switch (algorithmType)
            {
                case AlgorithmType.GeneticAlgorithm: learnResult = GeneticAlgorithm_Learn(progress); break;
                case AlgorithmType.Backpropagation: learnResult = Backpropagation_Learn(progress); break;
            }

            return learnResult;
        }

        /// <summary>
        /// Copies the best matrices into theta, then snapshots n, p, mu, sigma, the cost type and
        /// the ids of the first n features into saveData. featureSet must hold at least n features,
        /// in input column order.
        /// </summary>
        public void Save(FeatureSet featureSet)
        {
            switch (algorithmType)
            {
                case AlgorithmType.GeneticAlgorithm: GeneticAlgorithm_CopyBestSelection(); break;
                case AlgorithmType.Backpropagation: Backpropagation_CopyBestSelection(); break;
            }
            //And save data

            saveData.n = n;
            saveData.p = p;
            saveData.mu = new float[n];
            Array.Copy(mu, saveData.mu, n);
            saveData.sigma = new float[n];
            Array.Copy(sigma, saveData.sigma, n);
            int[] xId = new int[n];
            for (int p1 = 0; p1 < n; p1++)
                xId[p1] = featureSet.features[p1].id;

            saveData.costFunctionType = costFunctionType;

            saveData.xId = new int[n];
            Array.Copy(xId, saveData.xId, n);
            saveData.theta = new NeuralNetworkSaveData.Matrix[theta.Length];
            for (int i = 0; i < theta.Length; i++)
            {
                int rows = theta[i].rows;
                int cols = theta[i].cols;

                saveData.theta[i] = new NeuralNetworkSaveData.Matrix();
                saveData.theta[i].rows = rows;
                saveData.theta[i].cols = cols;
                saveData.theta[i].matrix = new float[rows * cols];
                int index = 0;
                for (int p2 = 0; p2 < cols; p2++)
                {
                    for (int p1 = 0; p1 < rows; p1++)
                    {
                        // Flattened column by column: the element at row r and column c lands at c
                        // * rows + r, so a 2 by 3 matrix is stored as (0,0), (1,0), (0,1), (1,1),
                        // (0,2), (1,2).
                        saveData.theta[i].matrix[index++] = theta[i][p1, p2];
                    }
                }
            }
        }

        public int NumberOfIterations()
        {
            return numberOfIterations;
        }

        public void Print()
        {
        }

        /// <summary>
        /// Returns 0 for an unknown algorithm type.
        /// </summary>
        public float GetActiveCost()
        {
            switch (algorithmType)
            {
                case AlgorithmType.GeneticAlgorithm: return GeneticAlgorithm_GetActiveCost();
                case AlgorithmType.Backpropagation: return Backpropagation_GetActiveCost();
            }

            return 0.0f;
        }

        /// <summary>
        /// Scores theta against a set that may include test examples. It overwrites m, n, p, X and
        /// y with this set, keeps the stored t, mu and sigma, and writes correctPrediction and
        /// yTrain into each example, so a later Learn call works on this set. An empty set, a set
        /// whose first example has no inputs or outputs, or a call made before theta exists returns
        /// an empty string.
        /// </summary>
        public string CheckTrainingSet(TrainingSet trainingSet)
        {
            StringBuilder stringBuilder = new StringBuilder();

            m = trainingSet.examples.Count;

            if (m == 0)
                return stringBuilder.ToString();

            n = trainingSet.examples[0].x.Count;

            if (n == 0)
                return stringBuilder.ToString();

            p = trainingSet.examples[0].y.Count;

            if (p == 0)
                return stringBuilder.ToString();

            if (theta != null)
            {
                InitializeX(m, n, p, t, trainingSet);
                InitializeY(m, n, p, t, trainingSet);

                float cost = ComputeCost(X, y, t, theta, null, costFunctionType);

                stringBuilder.Append("Cost for hypothesis: " + cost + "\n");

                float train_prediction = 0;
                float train_number = 0;

                float test_prediction = 0;
                float test_number = 0;
                for (int p1 = 0; p1 < m; p1++)
                {
                    if (trainingSet.examples[p1].isTestExample)
                        test_number++;
                    else
                        train_number++;

                    if (IsCorrectPrediction(p1, n, p, t, X, y, theta, trainingSet))
                    {
                        if (trainingSet.examples[p1].isTestExample)
                            test_prediction++;
                        else
                            train_prediction++;

                        trainingSet.examples[p1].correctPrediction = true;
                    }
                    else
                    {
                        trainingSet.examples[p1].correctPrediction = false;
                    }
                }

                if (train_number > 0)
                {
                    // Turns a count into a percentage: 45 correct out of 50 training examples
                    // gives 90.
                    train_prediction *= 100.0f / train_number;
                    stringBuilder.Append("Correct train prediction: " + train_prediction + "%\n");
                }

                if (test_number > 0)
                {
                    test_prediction *= 100.0f / test_number;
                    stringBuilder.Append("Correct test prediction: " + test_prediction + "%\n");
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Compares the index of the largest target output with the index of the largest predicted
        /// output for one row. The forward pass runs on all rows of X, and only row trainingNumber
        /// is read. On ties, both sides keep the first index.
        /// </summary>
        public bool IsCorrectPrediction(int trainingNumber, int n, int p, int t, Matrix X, Matrix y, Matrix[] theta, TrainingSet trainingSet)
        {
            int selectProb1 = 0;
            float maxProb1 = y[trainingNumber, 0];
            float val;
            for (int p1 = 1; p1 < p; p1++)
            {
                val = y[trainingNumber, p1];
                if (val > maxProb1)
                {
                    maxProb1 = val;
                    selectProb1 = p1;
                }
            }

            //Solving hypothesis
            Matrix test = ActivationFunction(X * theta[0], costFunctionType);
            for (int layer = 1; layer < t; layer++)
            {
                test = Matrix.AddBeginColumnOnes(test);
                test = ActivationFunction(test * theta[layer], costFunctionType);
            }

            //Find maximum predict
            //We take only one output from every Training Set
            //for example we have 5 size output array and we see output number two like 1,0,0,1,0
            //we to select second neuron, and if has maximum (from other outputs) then we have a
            //correct answer

            int selectProb2 = 0;
            for (int p2 = 0; p2 < p; p2++)
            {
                // Passes the network output through the activation once more before storing it in
                // yTrain. For Logistic that function is increasing, so the chosen index is the
                // same as it would be from the raw output.
                val = ActivationFunction(test[trainingNumber, p2], costFunctionType);
                trainingSet.examples[trainingNumber].yTrain[p2] = val;
                if (p2 == 0)
                    maxProb1 = val;
                else if (val > maxProb1)
                {
                    maxProb1 = val;
                    selectProb2 = p2;
                }
            }

            return selectProb1 == selectProb2;
        }

        public float computeCost(int hypothesisNumber, int t, Matrix Xtest, Matrix yTest, Matrix[] thetaTest, float lambda)
        {
            float J = 0;

            int size = yTest.rows;

            return J * (1 / ((float)(2) * size));
        }

        private static Matrix ActivationFunctionLinear(Matrix A)
        {
            return A;
        }
        private static float ActivationFunctionLinear(float x)
        {
            return x;
        }
        /// <summary>
        /// Half the mean squared error: outputs 0.5 and 1 against targets 0 and 1 with m 1 give
        /// (0.25 + 0) / 2 = 0.125.
        /// </summary>
        private static float ActivationCostLinear(float m, Matrix A, Matrix y)
        {
            return 1f / (2.0f * m) * Matrix.SumOfSquares(A - y);
        }

        private static Matrix ActivationFunctionLogistic(Matrix A)
        {
            return Matrix.Logistic(A);
        }
        private static float ActivationFunctionLogistic(float x)
        {
            return 1.0f / (1.0f + Mathf.Exp(-x));
        }
        /// <summary>
        /// Cross-entropy averaged over m; every value in A must lie strictly between 0 and 1, or a
        /// logarithm becomes infinite.
        /// </summary>
        private static float ActivationCostLogistic(float m, Matrix A, Matrix y)
        {
            return -(1.0f / m) * Matrix.SumOfLogs(y, A);
        }

        private static Matrix ActivationFunction(Matrix A, CostFunctionType costFunctionType)
        {
            if (costFunctionType == CostFunctionType.Logistic)
                return ActivationFunctionLogistic(A);
            else
                return ActivationFunctionLinear(A);
        }

        private static float ActivationFunction(float x, CostFunctionType costFunctionType)
        {
            if (costFunctionType == CostFunctionType.Logistic)
                return ActivationFunctionLogistic(x);
            else
                return ActivationFunctionLinear(x);
        }

        private static float ActivationCost(float m, Matrix A, Matrix y, CostFunctionType costFunctionType)
        {
            if (costFunctionType == CostFunctionType.Logistic)
                return ActivationCostLogistic(m, A, y);
            else
                return ActivationCostLinear(m, A, y);
        }

        /// <summary>
        /// For Logistic, multiplies delta by A(1 - A), the sigmoid slope written in terms of its
        /// output; Linear passes delta through unchanged.
        /// </summary>
        private static Matrix BackpropagationFunction(Matrix delta, Matrix A, CostFunctionType costFunctionType)
        {
            if (costFunctionType == CostFunctionType.Logistic)
                return Matrix.BackpropagationLogistic(delta, A);
            else
                return delta;
        }

        /// <summary>
        /// Forward pass: X times the first matrix, then, for each later layer, a bias column of
        /// ones is prepended before multiplying. The cost averages over X.rows examples.
        /// </summary>
        private static float ComputeCost(Matrix X, Matrix y, int t, Matrix[] theta, Matrix weight, CostFunctionType costFunctionType)
        {
            int size = X.rows;

            Matrix h = ActivationFunction(X * theta[0], costFunctionType);
            for (int layer = 1; layer < t; layer++)
            {
                h = Matrix.AddBeginColumnOnes(h);
                h = ActivationFunction(h * theta[layer], costFunctionType);
            }

            return ActivationCost(size, h, y, costFunctionType);
        }

        public enum AlgorithmType
        {
            GeneticAlgorithm,
            Backpropagation,
        }

        public enum CostFunctionType
        {
            Linear,
            Logistic,
        }

        /// <summary>
        /// One candidate network for the genetic search. CompareTo orders by ascending cost, so
        /// List.Sort puts the cheapest first. Crossover children start with cost 0 until
        /// ComputeCost runs, while the copy constructor carries the cost over.
        /// </summary>
        public class GeneticPopulation : System.IComparable<GeneticPopulation>
        {
            public Matrix[] theta;
            public float cost;

            public GeneticPopulation(int t, Matrix[] _theta)
            {
                theta = new Matrix[t];
                for (int i = 0; i < t; i++)
                    theta[i] = Matrix.NeuralRandomMatrix(_theta[i].rows, _theta[i].cols);
            }

            public GeneticPopulation(GeneticPopulation copy)
            {
                int t = copy.theta.Length;
                theta = new Matrix[t];
                this.cost = copy.cost;

                for (int i = 0; i < t; i++)
                    theta[i] = new Matrix(copy.theta[i]);
            }

            /// <summary>
            /// Uniform crossover for each matrix, drawing from UnityEngine.Random; both parents
            /// must have the same layer shapes.
            /// </summary>
            public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random)
            {
                int t = first.theta.Length;
                theta = new Matrix[t];

                for (int i = 0; i < t; i++)
                    theta[i] = new Matrix(first.theta[i], second.theta[i], random);
            }

            /// <summary>
            /// The same crossover, drawing from the caller's System.Random so it can run on worker
            /// threads.
            /// </summary>
            public GeneticPopulation(GeneticPopulation first, GeneticPopulation second, float random, System.Random _local)
            {
                int t = first.theta.Length;
                theta = new Matrix[t];

                for (int i = 0; i < t; i++)
                    theta[i] = new Matrix(first.theta[i], second.theta[i], random, _local);
            }

            public void ComputeCost(Matrix X, Matrix y, Matrix weight, CostFunctionType costFunctionType)
            {
                cost = NeuralNetwork.ComputeCost(X, y, theta.Length, theta, weight, costFunctionType);
            }

            public void Randomize(float randomNodePercentage, float randomValue)
            {
                int t = theta.Length;
                for (int i = 0; i < t; i++)
                    theta[i].Randomize(randomNodePercentage, randomValue);
            }

            public void Randomize(float randomNodePercentage, float randomValue, System.Random _local)
            {
                int t = theta.Length;
                for (int i = 0; i < t; i++)
                    theta[i].Randomize(randomNodePercentage, randomValue, _local);
            }

            public int CompareTo(GeneticPopulation other)
            {
                if (cost == other.cost)
                    return 0;
                else if (cost < other.cost)
                    return -1;

                return 1;
            }
        }

        /// <summary>
        /// Gradient descent state. FeedForward stores each layer's output in A, BackpropagationStep
        /// turns those outputs into error terms in delta, and GradientDescent applies the errors.
        /// The three must be called in that order with the same X and y.
        /// </summary>
        public class Backpropagation : System.IComparable<Backpropagation>
        {
            public Matrix[] theta;
            public float cost;

            private Matrix[] A;
            private Matrix[] delta;

            public Backpropagation(int t, Matrix[] _theta)
            {
                theta = new Matrix[t];
                for (int i = 0; i < t; i++)
                    theta[i] = Matrix.NeuralRandomMatrix(_theta[i].rows, _theta[i].cols);
            }

            public Backpropagation(GeneticPopulation copy)
            {
                int t = copy.theta.Length;
                theta = new Matrix[t];
                this.cost = copy.cost;

                for (int i = 0; i < t; i++)
                    theta[i] = new Matrix(copy.theta[i]);
            }

            public void ComputeCost(Matrix X, Matrix y, Matrix weight, CostFunctionType costFunctionType)
            {
                cost = NeuralNetwork.ComputeCost(X, y, theta.Length, theta, weight, costFunctionType);
            }

            public int CompareTo(Backpropagation other)
            {
                if (cost == other.cost)
                    return 0;
                else if (cost < other.cost)
                    return -1;

                return 1;
            }

            public void FeedForward(Matrix X, Matrix y, int t, Matrix weight, CostFunctionType costFunctionType)
            {
                A = new Matrix[t];
                A[0] = ActivationFunction(X * theta[0], costFunctionType);
                for (int i = 1; i < t; i++)
                {
                    // Each output that feeds another layer gets a leading ones column in place, so
                    // A[0] to A[t-2] include the bias column and A[t-1] does not; GradientDescent
                    // relies on this.
                    A[i - 1] = Matrix.AddBeginColumnOnes(A[i - 1]);
                    A[i] = ActivationFunction(A[i - 1] * theta[i], costFunctionType);
                }
            }

            public void BackpropagationStep(Matrix X, Matrix y, int t, Matrix weight, CostFunctionType costFunctionType)
            {
                //BackpropagationStep
                delta = new Matrix[t];

                // The output error is prediction minus target, an m by p matrix.
                if (t > 0)
                    delta[t - 1] = A[t - 1] - y;

                for (int i = t - 2; i >= 0; i--)
                {
                    // The error of layer i is the next layer's error times the next matrix
                    // transposed, scaled by the activation slope. The result has a column for the
                    // bias, which is then removed so that delta[i] matches layer i's output count.
                    delta[i] = BackpropagationFunction((delta[i + 1] * Matrix.Transpose(theta[i + 1])), A[i], costFunctionType);
                    delta[i] = Matrix.RemoveBeginColumn(delta[i]);
                }
            }

            public void GradientDescent(Matrix X, Matrix y, int t, Matrix weight, float alpha)
            {
                int m = y.rows;
                // theta[i] -= alpha / m times the input transposed times delta[i], where the input
                // is X for layer 0 and the bias-augmented A[i - 1] otherwise. Shapes: (inputs + 1)
                // by m times m by outputs matches theta[i].
                for (int i = t - 1; i >= 0; i--)
                {
                    if (i == 0)
                        theta[i] = theta[i] - (alpha * (1.0f / m)) * (Matrix.Transpose(X) * (delta[i]));
                    else
                        theta[i] = theta[i] - (alpha * (1.0f / m)) * (Matrix.Transpose(A[i - 1]) * (delta[i]));
                }
            }
        }
    }
}
