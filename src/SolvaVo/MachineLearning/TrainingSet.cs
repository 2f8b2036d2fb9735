/*
 * Keeps every example's feature and output lists in step with the feature and hypothesis sets by
 * forwarding each initialization, removal or reorder to all examples in list order. Removals and
 * reorders work by position, so they only hit matching entries while every example's lists share
 * one layout, which Init establishes.
 */
using System;
using System.Collections.Generic;

namespace SolvaVo.MachineLearning
{
    [Serializable]
    public class TrainingSet
    {
        public List<TrainingExample> examples = new List<TrainingExample>();

       
        public void Init(FeatureSet featureSet, HypothesisSet hypothesisSet)
        {
            foreach (TrainingExample example in examples)
            {
                example.Init(featureSet, hypothesisSet);
            }
        }

        public void RemoveFeature(int index)
        {
            foreach (TrainingExample example in examples)
            {
                example.RemoveFeature(index);
            }
        }

        public void ReorderFeature(int previousIndex, int nextIndex)
        {
            foreach (TrainingExample example in examples)
            {
                example.ReorderFeature(previousIndex, nextIndex);
            }
        }

        public void RemoveHypothesis(int index)
        {
            foreach (TrainingExample example in examples)
            {
                example.RemoveHypothesis(index);
            }
        }

        public void ReorderHypothesis(int previousIndex, int nextIndex)
        {
            foreach (TrainingExample example in examples)
            {
                example.ReorderHypothesis(previousIndex, nextIndex);
            }
        }
    }
}
