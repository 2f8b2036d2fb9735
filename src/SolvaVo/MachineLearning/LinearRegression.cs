/*
 * Fits a regularized linear model that maps each example's features to p output values by batch
 * gradient descent. AddTrainingSet must run first: it takes the counts from the first example and
 * scales every feature by its mean and range. It then builds the design matrix with a bias column,
 * the targets, the shrink factors and the weights. Each Learn call applies one descent step to
 * these shared fields, GetActiveCost and CheckTrainingSet score the current weights, and Save
 * copies the scaling data, feature ids and weights into saveData. Only one weight set is kept,
 * since t stays 1.
 */
using System.Text;
using SolvaVo.MathUtils;
using UnityEngine;


namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class LinearRegression : MachineLearningInterface
    {
        /// <summary>
        /// Regularization strength; it feeds the shrink factor built in InitializeLambda and the
        /// penalty term in computeCost.
        /// </summary>
        public float lambda;
        /// <summary>
        /// Feature count n, output count p and example count m; AddTrainingSet and CheckTrainingSet
        /// both overwrite them from the latest set.
        /// </summary>
        private int n = 0;
        private int p = 0;
        private int m = 0;
        /// <summary>
        /// Design matrix of m×(n+1): column 0 is all ones for the bias and the rest hold scaled
        /// features. Its transpose is cached because every Learn step needs it.
        /// </summary>
        private SolvaVo.MathUtils.Matrix X = null;
        private SolvaVo.MathUtils.Matrix X_transposed = null;
        private SolvaVo.MathUtils.Matrix y = null;
        /// <summary>
        /// Per-feature mean and range from the training set; CheckTrainingSet reuses them, so
        /// checked data is scaled the same way as training data.
        /// </summary>
        private float[] mu = null;
        private float[] sigma = null;
        /// <summary>
        /// One (n+1)×p matrix of shrink factors and one of weights per dataset, indexed 0 to t-1.
        /// </summary>
        private SolvaVo.MathUtils.Matrix[] lambdaMatrix = null;
        private SolvaVo.MathUtils.Matrix[] theta = null;
        private int[] xId = null;
        /// <summary>
        /// Learning rate used in each descent step and in the shrink factor; the shrink factor is
        /// fixed when AddTrainingSet runs.
        /// </summary>
        public float alpha = 0.1f;
        public int numberOfIterations = 400;
        private int t = 1;// Number of active dataset

        public LinearRegressionSaveData saveData = new LinearRegressionSaveData();

        public bool InitLearning()
        {
            return (true);
        }

        /// <summary>
        /// Sums each feature and tracks its min and max, then yields the mean and the range (max
        /// minus min). The range is clamped to at least 1, so a constant feature never divides by
        /// zero. Example: values 2, 5, 9 give mean 5.33 and range 7; values 3 and 3.5 give range
        /// 0.5, raised to 1. Every example needs at least n x values.
        /// </summary>
        private void InitializeMuAndSigma(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            mu = new float[n];
            sigma = new float[n];

            float[] xMin = new float[n];
            float[] xMax = new float[n];

            float x;
            float dif = 0;

            for (int r = 0; r < m; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    x = trainingSet.examples[r].x[c];
                    mu[c] += x;

                    // The first example seeds min and max, so no sentinel value is needed.
                    if (r == 0)
                    {
                        xMin[c] = x;
                        xMax[c] = x;
                    }
                    else
                    {
                        if (xMin[c] > x)
                        {
                            xMin[c] = x;
                        }
                        if (xMax[c] < x)
                        {
                            xMax[c] = x;
                        }
                    }
                }
            }

            for (int c = 0; c < n; c++)
            {
                mu[c] /= (float)m;

                dif = xMax[c] - xMin[c];
                if (dif < 1.0f)
                {
                    dif = 1.0f;
                }
                sigma[c] = dif;
            }
        }

        /// <summary>
        /// Each scaled value is (x − mean) / range; with mean 5.33 and range 7, a raw 9 becomes
        /// about 0.52. mu and sigma must already be set.
        /// </summary>
        private void InitializeX(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            X = new SolvaVo.MathUtils.Matrix(m, (n + 1));
            for (int r = 0; r < m; r++)
            {
                X[r, 0] = 1.0f;
            }

            for (int r = 0; r < m; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    X[r, c + 1] = (trainingSet.examples[r].x[c] - mu[c]) / sigma[c];
                }
            }

            // Rebuilt here so the cached transpose matches X whenever CheckTrainingSet replaces
            // it.
            X_transposed = SolvaVo.MathUtils.Matrix.Transpose(X);
        }

        /// <summary>
        /// Copies the targets into an m×p matrix; every example needs at least p y values.
        /// </summary>
        private void InitializeY(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            y = new Matrix(m, p);
            for (int c = 0; c < p; c++)
            {
                for (int r = 0; r < m; r++)
                {
                    y[r, c] = trainingSet.examples[r].y[c];
                }
            }
        }

        /// <summary>
        /// Row 0 of each factor matrix is 1, so the bias weights are left unshrunk; the other rows
        /// hold 1 − alpha·lambda/m. Example: alpha 0.1, lambda 1 and m 50 give 0.998; with lambda 0
        /// every entry is 1.
        /// </summary>
        private void InitializeLambda(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            float lambdaValue = 1.0f - alpha * lambda / m;

            lambdaMatrix = new Matrix[t];
            for (int k = 0; k < t; k++)
            {
                lambdaMatrix[k] = new Matrix(n + 1, p);
                for (int c = 0; c < p; c++)
                {
                    lambdaMatrix[k][0, c] = 1.0f;
                    for (int r = 1; r < n + 1; r++)
                    {
                        lambdaMatrix[k][r, c] = lambdaValue;
                    }
                }
            }
        }

        /// <summary>
        /// The starting weights are whatever the Matrix constructor yields for an (n+1)×p matrix.
        /// </summary>
        private void InitializeTheta(int m, int n, int p, int t, TrainingSet trainingSet)
        {
            theta = new Matrix[t];
            for (int k = 0; k < t; k++)
            {
                theta[k] = new Matrix(n + 1, p);
            }
        }

        /// <summary>
        /// m, n and p come from the first example alone and are stored before each check, so a
        /// failed call still leaves the new counts in the fields. Returns false for an empty set,
        /// or for a first example with no inputs or no outputs.
        /// </summary>
        public bool AddTrainingSet(TrainingSet trainingSet)
        {
            m = trainingSet.examples.Count;
            if (m == 0)
            {
                return (false);
            }
            n = trainingSet.examples[0].x.Count;
            if (n == 0)
            {
                return (false);
            }
            p = trainingSet.examples[0].y.Count;
            if (p == 0)
            {
                return (false);
            }

            // Calculations for 1 set of training examples
            InitializeMuAndSigma(m, n, p, t, trainingSet);
            // InitializeX divides by sigma, so it must follow InitializeMuAndSigma. These calls
            // replace any earlier X, y and weights, which restarts training.
            InitializeX(m, n, p, t, trainingSet);
            InitializeY(m, n, p, t, trainingSet);
            InitializeLambda(m, n, p, t, trainingSet);
            InitializeTheta(m, n, p, t, trainingSet);

            return (true);
        }

        private void FeatureNormalize()
        {
        }

        /// <summary>
        /// One batch gradient step per dataset on each call. The m×p residual X·theta − y goes back
        /// through the cached transpose to an (n+1)×p gradient. That gradient is scaled by alpha/m
        /// and subtracted from theta combined with its same-shaped shrink factors. Always reports
        /// Success.
        /// </summary>
        public MachineLearningAlgorithm.LearnResult Learn(float progress)
        {
            for (int k = 0; k < t; k++)
            {
                theta[k] = Matrix.Mul(theta[k], lambdaMatrix[k]) - (alpha / m) * (X_transposed * (X * theta[k] - y));
            }
            return (MachineLearningAlgorithm.LearnResult.Success);
        }

        /// <summary>
        /// Needs AddTrainingSet to have run first, and featureSet must hold at least n features.
        /// </summary>
        public void Save(FeatureSet featureSet)
        {

            saveData.n = n;
            saveData.p = p;

            saveData.mu = new float[n];
            System.Array.Copy(mu, saveData.mu, n);

            saveData.sigma = new float[n];
            System.Array.Copy(sigma, saveData.sigma, n);

            //Find ids for inputs form feature set
            xId = new int[n];
            for (int featureIndex = 0; featureIndex < n; featureIndex++)
            {
                xId[featureIndex] = featureSet.features[featureIndex].id; // Same order as original input
            }
            saveData.xId = new int[n];
            System.Array.Copy(xId, saveData.xId, n);

            // Weights are flattened column by column, bias first, at index c·(n+1) + r. Example: n
            // 2 and p 2 put output 0's bias and two weights at 0–2 and output 1's at 3–5. The
            // array is sized for one dataset, matching t of 1.
            saveData.theta = new float[(n + 1) * p];
            int cnt = 0;
            for (int k = 0; k < t; k++)
            {
                for (int c = 0; c < p; c++)
                {
                    for (int r = 0; r < (n + 1); r++)
                    {
                        saveData.theta[cnt++] = theta[k][r, c];
                    }
                }
            }
        }

        public int NumberOfIterations()
        {
            return (numberOfIterations);
        }

        /// <summary>
        /// Reports only the untrained case, where theta is still null; a trained model prints
        /// nothing.
        /// </summary>
        public void Print()
        {
            if (theta == null)
            {
                Debug.LogError("Error Print");
                return;
            }
        }

        /// <summary>
        /// Sums computeCost over the p outputs with the current X, y and weights, so it scores
        /// whichever set AddTrainingSet or CheckTrainingSet loaded last.
        /// </summary>
        public float GetActiveCost()
        {
            float cost = 0;
            for (int hypNumber = 0; hypNumber < p; hypNumber++)
            {
                cost += computeCost(hypNumber, X, y, theta, lambda);
            }
            return (cost);
        }

        /// <summary>
        /// Scores the trained weights on another set with the training mean and range, so that set
        /// needs the same feature count. It replaces m, n, p, X and y, so later Learn and
        /// GetActiveCost calls use this set. Returns an empty string when the set is empty or no
        /// weights exist yet.
        /// </summary>
        public string CheckTrainingSet(TrainingSet trainingSet)
        {
            StringBuilder sb = new StringBuilder();

            m = trainingSet.examples.Count;
            if (m == 0)
            {
                return (sb.ToString());
            }
            n = trainingSet.examples[0].x.Count;
            if (n == 0)
            {
                return (sb.ToString());
            }
            p = trainingSet.examples[0].y.Count;
            if (p == 0)
            {
                return (sb.ToString());
            }
            if (theta == null)
            {
                return (sb.ToString());
            }

            InitializeX(m, n, p, t, trainingSet);
            InitializeY(m, n, p, t, trainingSet);


            sb.Append("Cost for hypothesis:\n");
            float[] cost = new float[p];
            for (int hypNumber = 0; hypNumber < p; hypNumber++)
            {
                cost[hypNumber] = computeCost(hypNumber, X, y, theta, lambda);
                sb.Append("Hypothesis " + (hypNumber + 1) + " cost: " + cost[hypNumber] + "\n");
            }
            // Counts matches and then converts them to a percentage: 45 of 50 gives 45·(100/50) =
            // 90. Each example's correctPrediction flag is set along the way.
            float correctPercent = 0;
            for (int trainingNumber = 0; trainingNumber < m; trainingNumber++)
            {
                if (IsCorrectPrediction(trainingNumber, n, p, X, y, theta, trainingSet))
                {
                    correctPercent += 1;
                    trainingSet.examples[trainingNumber].correctPrediction = true;
                }
                else
                {
                    trainingSet.examples[trainingNumber].correctPrediction = false;
                }
            }
            correctPercent *= 100.0f / m;
            sb.Append("Correct prediction: " + correctPercent + "%\n");

            return (sb.ToString());
        }

        /// <summary>
        /// Treats outputs as classes: expected is the index of the largest target and actual the
        /// index of the largest prediction; the strict &gt; keeps the first index on ties. Example:
        /// target [0, 1, 0] and prediction [0.2, 0.7, 0.1] both give 1, a match. With p of 1 both
        /// stay 0, so every example matches. Predictions are also written to yTrain, which needs p
        /// entries.
        /// </summary>
        public bool IsCorrectPrediction(int trainingNumber, int n, int p, Matrix X, Matrix y, Matrix[] theta, TrainingSet trainingSet)
        {
            int expected = 0;
            int actual = -1;

            float maxOut = y[trainingNumber, 0];
            for (int c = 1; c < p; c++)
            {
                float val = y[trainingNumber, c];
                if (val > maxOut)
                {
                    maxOut = val;
                    expected = c;
                }
            }

            // Assume single theta
            int thetaIndex = 0;
            // Only row trainingNumber of this m×p product is read.
            Matrix Z = X * theta[thetaIndex];

            for (int c = 0; c < p; c++)
            {
                float val = Z[trainingNumber, c];
                trainingSet.examples[trainingNumber].yTrain[c] = val;
                if (c == 0)
                {
                    maxOut = val;
                    actual = 0;
                }
                else
                {
                    if (val > maxOut)
                    {
                        maxOut = val;
                        actual = c;
                    }
                }
            }

            return (expected == actual);
        }

        /// <summary>
        /// Compute cost
        /// </summary>
        public float computeCost(int hypothesisNumber, Matrix Xtest, Matrix yTest, Matrix[] thetaTest, float lambda)
        {
            // J = (sum of squared residuals in column hypothesisNumber + lambda × sum of squared
            // weights in that column) / (2m), with m taken from yTest's rows and only the first
            // weight set used. Example: m 4, squared residuals summing to 2 and lambda 0 give 2/8
            // = 0.25.
            int m = yTest.rows;
            int k = 0;

            float cost = 0;

            // Compute cost
            cost = (Matrix.SumOfSquaresColumns(Xtest * thetaTest[k] - yTest, hypothesisNumber) + lambda * Matrix.SumOfSquaresColumns(thetaTest[k], hypothesisNumber)) * (1.0f / (2.0f * m));

            return (cost);
        }
    }


}
