/*
 * Holds a neural network's saved state as plain serializable fields, with each matrix kept as a
 * flat array beside its row and column counts.
 */
using System;
using UnityEngine;

using SolvaVo.MachineLearning;

namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class NeuralNetworkSaveData
    {
        public int n;
        public int p;
        public float[] mu;
        public float[] sigma;
        public Matrix[] theta;
        public int[] xId;
        public NeuralNetwork.CostFunctionType costFunctionType;

        // Optimize for save space
        [System.Serializable]
        public class Matrix
        {
            public int rows = 0;
            public int cols = 0;
            /// <summary>
            /// Kept flat in place of a two-dimensional array, so rows and cols are needed to
            /// recover the shape.
            /// </summary>
            public float[] matrix;
        }
    }
}
