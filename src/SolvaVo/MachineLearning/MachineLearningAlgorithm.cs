/*
 * Routes every MachineLearningInterface call to either a linear regression model or a neural
 * network model, chosen by algorithmType at the moment of each call. Both models are created up
 * front and kept as serialized fields, each with its own state. Switching algorithmType between
 * AddTrainingSet and Learn therefore sends calls to a model that was never set up. When
 * algorithmType matches neither case, the methods return neutral values: false, Failed, 0 or null,
 * and Print and Save do nothing.
 */
using SolvaVo.MathUtils;

using UnityEngine;

namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class MachineLearningAlgorithm : MachineLearningInterface
    {
        public enum AlgorithmType
        {
            LinearRegression,
            NeuralNetwork
        };
        public AlgorithmType algorithmType = AlgorithmType.LinearRegression;

        /// <summary>
        /// Outcome of one Learn call; the linear model always returns Success.
        /// </summary>
        public enum LearnResult
        {
            Failed,
            Success,
            Completed
        }

        /// <summary>
        /// Each model keeps its own settings and trained state; a call uses only the instance that
        /// matches algorithmType.
        /// </summary>
        public LinearRegression linearRegression = new LinearRegression();
        public NeuralNetwork neuralNetwork = new NeuralNetwork();

        public bool InitLearning()
        {
            switch(algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return(linearRegression.InitLearning());
                case AlgorithmType.NeuralNetwork:
                    return(neuralNetwork.InitLearning());
            }
            return (false);
        }

        public bool AddTrainingSet(TrainingSet trainingSet)
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return (linearRegression.AddTrainingSet(trainingSet));
                case AlgorithmType.NeuralNetwork:
                    return (neuralNetwork.AddTrainingSet(trainingSet));
            }
            return (false);
        }
        public LearnResult Learn(float progress)
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return(linearRegression.Learn(progress));
                case AlgorithmType.NeuralNetwork:
                    return (neuralNetwork.Learn(progress));
            }
            // Failed is reached only when algorithmType matches no case.
            return (LearnResult.Failed);
        }
        public int NumberOfIterations()
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return (linearRegression.NumberOfIterations());
                case AlgorithmType.NeuralNetwork:
                    return (neuralNetwork.NumberOfIterations());
            }
            return (0);
        }
        public void Print()
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    linearRegression.Print();
                    break;
                case AlgorithmType.NeuralNetwork:
                    neuralNetwork.Print();
                    break;
            }
        }

        public void Save(FeatureSet featureSet)
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    linearRegression.Save(featureSet);
                    break;
                case AlgorithmType.NeuralNetwork:
                    neuralNetwork.Save(featureSet);
                    break;
            }
        }

        public string CheckTrainingSet(TrainingSet trainingSet)
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return (linearRegression.CheckTrainingSet(trainingSet));
                case AlgorithmType.NeuralNetwork:
                    return (neuralNetwork.CheckTrainingSet(trainingSet));
            }
            // Null here, while the linear model returns an empty string when it cannot check, so
            // callers must handle both.
            return (null);
        }

        public float GetActiveCost()
        {
            switch (algorithmType)
            {
                case AlgorithmType.LinearRegression:
                    return (linearRegression.GetActiveCost());
                case AlgorithmType.NeuralNetwork:
                    return (neuralNetwork.GetActiveCost());
            }
            return (0);
        }
    }
}
