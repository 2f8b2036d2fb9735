/*
 * Serializable records that name input features and hypotheses by id, each with a list wrapper; an
 * id of -1 marks an entry as unassigned, and IsValid tests for exactly that value.
 */
using System.Collections.Generic;

namespace SolvaVo.MachineLearning
{
    [System.Serializable]
    public class Feature
    {
        public const int FEATURE_ID_INVALID = -1;

        public string name = "Feature";
        public int id = FEATURE_ID_INVALID;
        public FeatureType type;

        public bool IsValid()
        {
            return id != FEATURE_ID_INVALID;
        }

    }

    [System.Serializable]
    public class FeatureSet
    {
        /// <summary>
        /// NeuralNetwork.Save reads these by position, so list order must match the column order of
        /// the training inputs.
        /// </summary>
        public List<Feature> features = new List<Feature>();
    }

    [System.Serializable]
    public class Hypothesis
    {
        public const int HYPOTHESIS_ID_INVALID = -1;

        public string name = "Hypothesis";
        public int id = HYPOTHESIS_ID_INVALID;

        public bool IsValid()
        {
            return id != HYPOTHESIS_ID_INVALID;
        }

    }

    [System.Serializable]
    public class HypothesisSet
    {
        public List<Hypothesis> hypothesis = new List<Hypothesis>();
    }
}
