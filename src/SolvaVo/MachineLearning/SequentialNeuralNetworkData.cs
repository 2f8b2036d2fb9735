/*
 * Runs a stored stack of Dense and LSTM layers forward on float arrays, using a shared CacheData
 * for the buffers between layers and for LSTM state that persists across calls. Every method takes
 * the next free cache slot as a counter and returns the slot after the ones it used. CacheData
 * must already hold at least the count CreateCacheData returns, and Compute must start from the
 * same counter each call for LSTM state to carry over. Layer weights, sizes and activation codes
 * are serialized in LayerData and WeightsData, and Activator applies the element-wise functions in
 * place.
 */
using System;
using UnityEngine;

namespace SolvaVo.MachineLearning
{
    [Serializable, CreateAssetMenu(menuName = "Machine Learning/Sequential Neural Network Data")]
    public class SequentialNeuralNetworkData : ScriptableObject
    {
        /// <summary>
        /// Codes are stored as floats in LayerData.parameters and cast back to this enum, so a
        /// stored 70 selects tanh. Activator only has cases for relu, tanh, sigmoid, hard_sigmoid
        /// and relu01; any other code, linear included, leaves the values as they are.
        /// </summary>
        public enum ActivationType
        {
            linear = 0,

            softmax = 10,
            elu = 20,
            selu = 30,
            softplus = 40,
            softsign = 50,
            relu = 60,
            tanh = 70,
            sigmoid = 80,
            hard_sigmoid = 90,

            relu01 = 100,
        }

        /// <summary>
        /// Applied in array order, each layer's output becoming the next layer's input.
        /// </summary>
        public LayerData[] layers = new LayerData[0];

        /// <summary>
        /// Counts the cache slots Compute will use from cacheCounter on: seven per LSTM layer, none
        /// per Dense layer, plus one temporary buffer between each pair of adjacent layers. For
        /// Dense, LSTM, Dense starting at 0 this returns 0 + 7 + 0 + 2 = 9.
        /// </summary>
        public int CreateCacheData(CacheData cacheData, int cacheCounter)
        {
            for(int i = 0; i < layers.Length; i++)
            {
                cacheCounter = layers[i].CreateCacheData(cacheData, cacheCounter);
            }

            if(layers.Length > 1)
            {
                // The between-layer buffers are counted after the layer slots here, but Compute
                // places them first; the total is the same, so the returned count still covers
                // every slot Compute touches.
                cacheCounter += layers.Length - 1;
            }

            return cacheCounter;
        }

        /// <summary>
        /// Returns the counter advanced past every slot used. With no layers nothing is written to
        /// outArray; with one layer that layer writes straight to outArray and no temporary buffer
        /// is used.
        /// </summary>
        public int Compute(float[] inArray, float[] outArray, CacheData cacheData, int cacheCounter)
        {
            if (layers.Length == 0)
            {
                return cacheCounter;
            }
            if (layers.Length == 1)
            {
                return layers[0].Compute(inArray, outArray, cacheData, cacheCounter);
            }

            // Slots temporaryLayer through temporaryLayer + layers.Length - 2 hold the outputs of
            // every layer but the last, and layer caches start right after them. In the Dense,
            // LSTM, Dense case starting at 0, slots 0 and 1 are buffers and the LSTM uses slots 2
            // to 8.
            int temporaryLayer = cacheCounter;
            cacheCounter += layers.Length - 1;

            // Each buffer is sized by the layer that will read it, from its weights[0].w input
            // width, and this must happen before the previous layer writes into it.
            layers[1].InitTemporaryInput(cacheData, temporaryLayer);

            cacheCounter = layers[0].Compute(inArray, cacheData.matrix[temporaryLayer].data, cacheData, cacheCounter);
            for (int i = 1; i < layers.Length - 1; i++)
            {
                layers[i + 1].InitTemporaryInput(cacheData, temporaryLayer + i);

                // Layer i reads the buffer filled by layer i - 1 and writes the buffer that layer
                // i + 1 reads.
                cacheCounter = layers[i].Compute(cacheData.matrix[temporaryLayer + i - 1].data, cacheData.matrix[temporaryLayer + i].data, cacheData, cacheCounter);
            }
            // The last layer reads the final buffer, at temporaryLayer + layers.Length - 2, and
            // writes into the caller's outArray.
            cacheCounter = layers[layers.Length - 1].Compute(cacheData.matrix[temporaryLayer + layers.Length - 2].data, outArray, cacheData, cacheCounter);

            return cacheCounter;
        }

        public enum LayerType
        {
            Dense,

            LSTM = 10,
        }

        [Serializable]
        public class LayerData
        {
            public LayerType type;

            /// <summary>
            /// Index 0 holds the activation code for both layer types; LSTM also reads index 1 as
            /// the recurrent activation and, when there are at least four entries, index 2 as the
            /// input dropout rate.
            /// </summary>
            public float[] parameters = new float[0];
            /// <summary>
            /// Dense reads a kernel then a bias; LSTM reads a kernel, a recurrent kernel and a
            /// bias, in the order of the LSTM_WEIGHTS_ constants.
            /// </summary>
            public WeightsData[] weights = new WeightsData[0];

            /// <summary>
            /// Offsets inside an LSTM layer's seven-slot cache block: gates f, i and o, the hidden
            /// state H, the cell state C, the candidate values and the activated cell state. H and
            /// C keep their values between calls and form the recurrent state.
            /// </summary>
            public const int LSTM_F_CACHE_ID = 0;
            public const int LSTM_I_CACHE_ID = 1;
            public const int LSTM_O_CACHE_ID = 2;
            public const int LSTM_H_CACHE_ID = 3;
            public const int LSTM_C_CACHE_ID = 4;
            public const int LSTM_C_1_CACHE_ID = 5;
            public const int LSTM_C_2_CACHE_ID = 6;
            public const int LSTM_CACHE_SIZE = LSTM_C_2_CACHE_ID + 1;


            public const int LSTM_PARAMETER_ACTIVATION = 0;
            public const int LSTM_PARAMETER_RECURRENT_ACTIVATION = 1;
            public const int LSTM_PARAMETER_DROPOUT = 2;
            public const int LSTM_PARAMETER_RECURRENT_DROPOUT = 3;
            public const int LSTM_WEIGHTS_KERNEL = 0;
            public const int LSTM_WEIGHTS_RECURRENT_KERNEL = 1;
            public const int LSTM_WEIGHTS_BIAS = 2;

            #region Dense Layer
            public int DenseCreateCacheData(CacheData cacheData, int cacheCounter)
            {
                return cacheCounter;
            }
            #endregion //Dense Layer

            #region LSTM Layer
            /// <summary>
            /// Reserves the seven slots ComputeLstm fills, whereas a Dense layer claims none.
            /// </summary>
            public int LstmCreateCacheData(CacheData cacheData, int cacheCounter)
            {
                return cacheCounter + LSTM_CACHE_SIZE;
            }
            #endregion //LSTM Layer

            public int CreateCacheData(CacheData cacheData, int cacheCounter)
            {
                switch (type)
                {
                    case LayerType.Dense:
                        {
                            return DenseCreateCacheData(cacheData, cacheCounter);
                        }
                    case LayerType.LSTM:
                        {
                            return LstmCreateCacheData(cacheData, cacheCounter);
                        }
                }
                return cacheCounter;
            }

            #region Dense Layer
            public int DenseInitCacheData(CacheData cacheData, int cacheCounter)
            {
                return cacheCounter;
            }
            #endregion //Dense Layer

            #region LSTM Layer

            public int LstmInitCacheData(CacheData cacheData, int cacheCounter)
            {
                return cacheCounter;

            }
            #endregion //LSTM Layer

            /// <summary>
            /// Both layer types return the counter unchanged, so no slots are claimed at this step.
            /// </summary>
            public int InitCacheData(CacheData cacheData, int cacheCounter)
            {
                switch (type)
                {
                    case LayerType.Dense:
                        {
                            return DenseInitCacheData(cacheData, cacheCounter);
                        }
                    case LayerType.LSTM:
                        {
                            return LstmInitCacheData(cacheData, cacheCounter);
                        }
                }
                return cacheCounter;
            }

            /// <summary>
            /// CacheData.Init ignores a missing slot array or an out-of-range index, so the slot
            /// must already exist for the buffer to be sized.
            /// </summary>
            private void InitTemporaryInput(int size, CacheData cacheData, int cacheCounter)
            {
                cacheData.Init(cacheCounter, size);
            }

            #region Dense Layer
            /// <summary>
            /// The buffer length is this layer's kernel width, which is its number of inputs.
            /// </summary>
            private void DenseInitTemporaryInput(CacheData cacheData, int cacheCounter)
            {
                InitTemporaryInput(weights[0].w, cacheData, cacheCounter);
            }
            #endregion //Dense Layer

            #region LSTM Layer

            private void LstmInitTemporaryInput(CacheData cacheData, int cacheCounter)
            {
                InitTemporaryInput(weights[0].w, cacheData, cacheCounter);
            }
            #endregion //LSTM Layer

            /// <summary>
            /// A layer type without a case sizes nothing.
            /// </summary>
            public void InitTemporaryInput(CacheData cacheData, int cacheCounter)
            {
                switch (type)
                {
                    case LayerType.Dense:
                        {
                            DenseInitTemporaryInput(cacheData, cacheCounter);
                            break;
                        }
                    case LayerType.LSTM:
                        {
                            LstmInitTemporaryInput(cacheData, cacheCounter);
                            break;
                        }
                }
            }


            /// <summary>
            /// A layer type without a case leaves outArray untouched and returns cacheCounter
            /// unchanged.
            /// </summary>
            public int Compute(float[] inArray, float[] outArray, CacheData cacheData,int cacheCounter)
            {
                switch (type)
                {
                    case LayerType.Dense:
                        {
                            cacheCounter = ComputeDense(inArray, outArray, cacheData,cacheCounter);
                            break;
                        }
                    case LayerType.LSTM:
                        {
                            cacheCounter = ComputeLstm(inArray, outArray, cacheData, cacheCounter);
                            break;
                        }
                }

                return cacheCounter;
            }

            /// <summary>
            /// Computes outArray[j] = bias[j] + the sum over inputs of kernel(i_in, j) *
            /// inArray[i_in], then applies the activation in place. The kernel is input-major with
            /// h columns, so entry (i_in, j) is at j + i_in * h. No cache slots are used, so the
            /// counter passes straight through.
            /// </summary>
            public int ComputeDense(float[] inArray, float[] outArray, CacheData cacheData, int cacheCounter)
            {
                int sx = weights[0].w;
                int sy = weights[0].h;

                int i, j;
                for (j = 0; j < sy; j++)
                {
                    // The sum accumulates in place, so each entry must be reset first or the
                    // previous call's value would be added in.
                    outArray[j] = 00;
                    i = j;

                    for (int i_in = 0; i_in < sx; i_in++)
                    {
                        outArray[j] += weights[0].data[i] * inArray[i_in];
                        i += sy;
                    }

                    outArray[j] += weights[1].data[j];
                }

                // Dense reads its activation code from index 0 through the LSTM constant, which
                // shares that position.
                Activator((ActivationType)parameters[LSTM_PARAMETER_ACTIVATION], outArray, sy);

                return cacheCounter;
            }

            /// <summary>
            /// Runs one LSTM step: it computes the gates from the input and the previous hidden
            /// state, then the new cell state C = f * C + i * candidate and the hidden state H = o
            /// * activation(C), and copies H to outArray. H and C persist in the cache, so
            /// successive calls with the same offsets process a sequence; CacheData.Reset clears
            /// them.
            /// </summary>
            public int ComputeLstm(float[] inArray, float[] outArray, CacheData cacheData, int cacheCounter)
            {
                ActivationType activation = (ActivationType)parameters[LSTM_PARAMETER_ACTIVATION];
                ActivationType recurrentActivation = (ActivationType)parameters[LSTM_PARAMETER_RECURRENT_ACTIVATION];

                float dropout = 0;
                if (parameters.Length >= 4)
                {
                    dropout = parameters[LSTM_PARAMETER_DROPOUT];
                }


                //Ignoring recurrent dropout

                int inputLength = weights[LSTM_WEIGHTS_KERNEL].w;
                // The recurrent kernel's width is the unit count, and outArray must hold at least
                // this many values.
                int yLength = weights[LSTM_WEIGHTS_RECURRENT_KERNEL].w;

                // Kernel, recurrent kernel and bias each store four gate blocks of yLength per
                // row, in the order i, f, c, o, so one row spans 4 * yLength entries. With yLength
                // = 2, unit j = 1 reads its forget weights at 3, 11, 19 and so on, and its
                // output-gate bias at 7.
                int yXMultiplier = yLength * 4;
                int yXf = yLength;
                int yXi = 0;
                int yXo = 3 * yLength;
                int yXc = 2 * yLength;

                int yYf = yLength;
                int yYi = 0;
                int yYo = 3 * yLength;
                int yYc = 2 * yLength;

                int bias_cell_f = yLength;
                int bias_cell_i = 0;
                int bias_cell_o = 3 * yLength;
                int bias_cell_c = 2 * yLength;

                // Init keeps an array that already has the right length, so H and C below still
                // hold the last step's values; a different yLength reallocates them as zeros.
                cacheData.matrix[cacheCounter + LSTM_F_CACHE_ID].Init(yLength);
                float[] outputF = cacheData.matrix[cacheCounter + LSTM_F_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_I_CACHE_ID].Init(yLength);
                float[] outputI = cacheData.matrix[cacheCounter + LSTM_I_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_O_CACHE_ID].Init(yLength);
                float[] outputO = cacheData.matrix[cacheCounter + LSTM_O_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_H_CACHE_ID].Init(yLength);
                float[] outputH = cacheData.matrix[cacheCounter + LSTM_H_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_C_CACHE_ID].Init(yLength);
                float[] outputC = cacheData.matrix[cacheCounter + LSTM_C_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_C_1_CACHE_ID].Init(yLength);
                float[] mulF_H_And_XYF = cacheData.matrix[cacheCounter + LSTM_C_1_CACHE_ID].data;

                cacheData.matrix[cacheCounter + LSTM_C_2_CACHE_ID].Init(yLength);
                float[] activatedH = cacheData.matrix[cacheCounter + LSTM_C_2_CACHE_ID].data;

                float[] xYColumn = weights[0].data;
                float[] yYColumn = weights[1].data;
                float[] biasColumn = weights[2].data;

                //ApplyCells
                {
                    int i, j, xF, yF, xI, yI, xO, yO, xC, yC;

                    // Both branches compute the same sums, except that with dropout each input
                    // term is scaled by 1 - dropout, for example 0.8 for a rate of 0.2. The
                    // recurrent terms are not scaled in either branch.
                    if (dropout > 0)
                    {
                        float invDropout = 1 - dropout;
                        for (j = 0; j < yLength; j++)
                        {
                            // F, I, O and the candidate are rebuilt from zero each step, unlike H
                            // and C.
                            outputF[j] = 0;
                            outputI[j] = 0;
                            outputO[j] = 0;
                            mulF_H_And_XYF[j] = 0;

                            xF = j + yXf;
                            xI = j + yXi;
                            xO = j + yXo;
                            xC = j + yXc;
                            for (i = 0; i < inputLength; i++)
                            {
                                outputF[j] += xYColumn[xF] * inArray[i] * invDropout;
                                xF += yXMultiplier;

                                outputI[j] += xYColumn[xI] * inArray[i] * invDropout;
                                xI += yXMultiplier;

                                outputO[j] += xYColumn[xO] * inArray[i] * invDropout;
                                xO += yXMultiplier;

                                mulF_H_And_XYF[j] += xYColumn[xC] * inArray[i] * invDropout;
                                xC += yXMultiplier;
                            }

                            yF = j + yYf;
                            yI = j + yYi;
                            yO = j + yYo;
                            yC = j + yYc;
                            for (i = 0; i < yLength; i++)
                            {
                                // outputH still holds the previous step's hidden state here,
                                // because it is overwritten only after all gates are finished.
                                outputF[j] += yYColumn[yF] * outputH[i];
                                yF += yXMultiplier;
                                outputI[j] += yYColumn[yI] * outputH[i];
                                yI += yXMultiplier;

                                outputO[j] += yYColumn[yO] * outputH[i];
                                yO += yXMultiplier;

                                mulF_H_And_XYF[j] += yYColumn[yC] * outputH[i];
                                yC += yXMultiplier;
                            }

                            outputF[j] += biasColumn[j + bias_cell_f];
                            outputI[j] += biasColumn[j + bias_cell_i];
                            outputO[j] += biasColumn[j + bias_cell_o];
                            mulF_H_And_XYF[j] += biasColumn[j + bias_cell_c];


                        }
                    }
                    else
                    {
                        //NO DROPOUT
                        for (j = 0; j < yLength; j++)
                        {
                            outputF[j] = 0;
                            outputI[j] = 0;
                            outputO[j] = 0;
                            mulF_H_And_XYF[j] = 0;

                            xF = j + yXf;
                            xI = j + yXi;
                            xO = j + yXo;
                            xC = j + yXc;
                            for (i = 0; i < inputLength; i++)
                            {
                                outputF[j] += xYColumn[xF] * inArray[i];
                                xF += yXMultiplier;

                                outputI[j] += xYColumn[xI] * inArray[i];
                                xI += yXMultiplier;

                                outputO[j] += xYColumn[xO] * inArray[i];
                                xO += yXMultiplier;

                                mulF_H_And_XYF[j] += xYColumn[xC] * inArray[i];
                                xC += yXMultiplier;
                            }

                            yF = j + yYf;
                            yI = j + yYi;
                            yO = j + yYo;
                            yC = j + yYc;
                            for (i = 0; i < yLength; i++)
                            {
                                outputF[j] += yYColumn[yF] * outputH[i];
                                yF += yXMultiplier;
                                outputI[j] += yYColumn[yI] * outputH[i];
                                yI += yXMultiplier;

                                outputO[j] += yYColumn[yO] * outputH[i];
                                yO += yXMultiplier;

                                mulF_H_And_XYF[j] += yYColumn[yC] * outputH[i];
                                yC += yXMultiplier;
                            }

                            outputF[j] += biasColumn[j + bias_cell_f];
                            outputI[j] += biasColumn[j + bias_cell_i];
                            outputO[j] += biasColumn[j + bias_cell_o];
                            mulF_H_And_XYF[j] += biasColumn[j + bias_cell_c];
                        }
                    }
                }

                // Gates f, i and o use the recurrent activation, and the candidate uses the main
                // activation.
                Activator(recurrentActivation, outputF, yLength);
                Activator(recurrentActivation, outputI, yLength);
                Activator(recurrentActivation, outputO, yLength);
                Activator(activation, mulF_H_And_XYF, yLength);

                //ApplyTanh
                int index;
                for (index = 0; index < yLength; index++)
                {
                    // outputC on the right is the previous cell state, so this line carries the
                    // memory forward into the new one.
                    outputC[index] = (outputF[index] * outputC[index]) + (outputI[index] * mulF_H_And_XYF[index]);
                    // The copy is taken before activating because Activator works in place and C
                    // must stay unactivated for the next step.
                    activatedH[index] = outputC[index];
                }
                Activator(activation, activatedH, yLength);

                for (index = 0; index < yLength; index++)
                {
                    // H is kept for the next step's recurrent sums as well as being written for
                    // the caller.
                    outputH[index] = outputO[index] * activatedH[index];
                    outArray[index] = outputH[index];
                }

                // Skips the seven slots this layer used, matching LstmCreateCacheData.
                return cacheCounter + LSTM_CACHE_SIZE;
            }

            /// <summary>
            /// Rewrites the first length entries in place; codes without a case leave them
            /// unchanged.
            /// </summary>
            public void Activator(ActivationType activator, float[] outArray, int length)
            {
                switch (activator)
                {
                    case ActivationType.relu:
                        {
                            for (int i = 0; i < length; i++)
                            {
                                outArray[i] = outArray[i] > 0 ? outArray[i] : 0;
                            }
                            break;
                        }
                    case ActivationType.tanh:
                        {
                            for (int i = 0; i < length; i++)
                            {
                                outArray[i] = (float)Math.Tanh(outArray[i]);
                            }
                            break;
                        }
                    case ActivationType.sigmoid:
                        {
                            for (int i = 0; i < length; i++)
                            {
                                outArray[i] = 1.0f / (1.0f + Mathf.Exp(-outArray[i]));
                            }
                            break;
                        }
                    case ActivationType.hard_sigmoid:
                        {
                            for (int i = 0; i < length; i++)
                            {
                                // hard_sigmoid is 0.2x + 0.5 clamped to [0, 1]: x = 1 gives 0.7, x
                                // = 3 gives 1.1, which clamps to 1, and x = -3 gives -0.1, which
                                // clamps to 0.
                                outArray[i] = outArray[i] * 0.2f + 0.5f;
                                outArray[i] = outArray[i] < 0 ? 0 : outArray[i] > 1 ? 1 : outArray[i];
                            }
                            break;
                        }
                    case ActivationType.relu01:
                        {
                            for (int i = 0; i < length; i++)
                            {
                                // relu01 clamps to [0, 1], so -0.5 becomes 0, 0.4 stays 0.4 and 2
                                // becomes 1.
                                outArray[i] = outArray[i] > 0 ? outArray[i] > 1 ? 1 : outArray[i] : 0;
                            }
                            break;
                        }
                }
            }
        }

        [Serializable]
        public class WeightsData
        {
            /// <summary>
            /// ComputeDense reads w as the input count and h as the output count, while ComputeLstm
            /// reads only w, as the input count for the kernel and the unit count for the recurrent
            /// kernel.
            /// </summary>
            public int w, h;
            public float[] data;
        }

        /// <summary>
        /// A flat pool of buffers, addressed by the cache counters the network methods pass around.
        /// </summary>
        public class CacheData
        {
            public CacheMatrix[] matrix;

            /// <summary>
            /// Reallocates the slot array only when its length differs, so repeated calls with the
            /// same size keep every buffer and any LSTM state in it, while a new size discards them
            /// all.
            /// </summary>
            public void Init(int size)
            {
                if(matrix == null || matrix.Length != size)
                {
                    matrix = new CacheMatrix[size];

                    for(int i = 0; i < size; i++)
                    {
                        matrix[i] = new CacheMatrix();
                    }
                }
            }

            /// <summary>
            /// Zeros every buffer but keeps the allocations, which clears the LSTM hidden and cell
            /// states.
            /// </summary>
            public void Reset()
            {
                if(matrix != null)
                {
                    for (int i = 0; i < matrix.Length; i++)
                    {
                        matrix[i].Reset();
                    }
                }
            }

            /// <summary>
            /// Does nothing when the array is missing or the index is outside it.
            /// </summary>
            public void Init(int index, int size)
            {
                if (matrix != null)
                {
                    if (index < matrix.Length)
                    {
                        if (index >= 0)
                        {
                            matrix[index].Init(size);
                        }
                    }
                }
            }
        }
        public class CacheMatrix
        {
            public float[] data;

            public void Reset()
            {
                if(data != null)
                {
                    Array.Clear(data, 0, data.Length);
                }
            }

            /// <summary>
            /// A new array starts at zero, while a call with the same length keeps the old
            /// contents.
            /// </summary>
            public void Init(int size)
            {
                if (data == null || data.Length != size)
                {
                    data = new float[size];
                }
            }
        }
    }
}
