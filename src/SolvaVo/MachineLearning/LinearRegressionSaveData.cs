/*
 * Holds a trained linear model in serializable form: counts, per-feature mean and range, input
 * feature ids, and weights flattened column by column.
 */
using System;
using SolvaVo.MathUtils;
using UnityEngine;

namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class LinearRegressionSaveData
    {
        public int n;
        public int p;
        public float[] mu;
        public float[] sigma;
        public float[] theta;
        public int[] xId;
    }
}
