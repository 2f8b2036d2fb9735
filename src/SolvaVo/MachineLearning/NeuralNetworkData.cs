/*
 * Stores serialized weight layers as an asset and computes a single affine layer, out_array[j] =
 * b[j] + the sum of W times in_array, from the first entry; with any other number of layers
 * out_array is left unchanged.
 */
using UnityEngine;

namespace SolvaVo.MachineLearning
{
    [System.Serializable, CreateAssetMenu(menuName = "Machine Learning/Neural Network Data")]
    public class NeuralNetworkData : ScriptableObject
    {
        [System.Serializable]
        public class WeightData
        {
            public int activation;

            public int sizeX, sizeY;
            public float[] W;
            public float[] b;
        }
        public WeightData[] weights;


        public void GetWeights(float[] in_array, ref float[] out_array)
        {
            if (weights.Length == 1)
            {
                int sx = weights[0].sizeX;
                int sy = weights[0].sizeY;

                int i, j;
                // W is stored input-major, so the weight for input i_in and output j sits at j +
                // i_in * sy; with sy = 3 and j = 1 the inner loop reads indices 1, 4, 7.
                for (j = 0; j < sy; j++)
                {
                    out_array[j] = 00;
                    i = j;

                    for (int i_in = 0; i_in < sx; i_in++)
                    {
                        out_array[j] += weights[0].W[i] * in_array[i_in];
                        i += sy;
                    }

                    out_array[j] += weights[0].b[j];
                }
            }
        }
    }
}
