/*
 * Holds one labelled example: feature values x, output values y and yTrain, a weight, prediction
 * flags, and a scene snapshot of a player and enemies. Init pads or trims x to the feature count
 * and y and yTrain to the hypothesis count, and the remove and reorder methods apply a single edit
 * by index, keeping y and yTrain aligned. The copy constructor and Copy methods duplicate the
 * lists and enemy entries, so the copy shares no list or character object with its source.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.MachineLearning
{
    [Serializable]
    public class TrainingExample
    {
        public string name = "Example";

        public List<float> x = new List<float>();
        public List<float> y = new List<float>();
        public List<float> yTrain = new List<float>();
        public float weight = 1;

        public bool correctPrediction;
        public bool isTestExample;

        [Serializable]
        public class SceneData
        {
            [Serializable]
            public class GameCharacterData
            {
                public Vector3 position;

                public const float RADIUS_DEFAULT = 0.15f;
                public const float RADIUS_MIN = 0.05f;
                public const float RADIUS_MAX = 10f;
                public float radius = RADIUS_DEFAULT;

                public int state = -1;
                public int stateArea = -1;


                public GameCharacterData() { }
                public GameCharacterData(Vector3 position)
                {
                    this.position = position;
                }

                public GameCharacterData(GameCharacterData copy)
                {
                    Copy(copy);
                }

                /// <summary>
                /// Copies the values into this instance rather than replacing it, so existing
                /// references to it see the new values.
                /// </summary>
                public void Copy(GameCharacterData copy)
                {
                    position = copy.position;
                    radius = copy.radius;
                    state = copy.state;
                    stateArea = copy.stateArea;
                }

                public void ResetRadius()
                {
                    radius = RADIUS_DEFAULT;
                }

                public void ResetPosition()
                {
                    position = Vector3.zero;
                }
            }

            public GameCharacterData playerData = new GameCharacterData();
            public List<GameCharacterData> enemyData = new List<GameCharacterData>();

            public void Copy(SceneData copy)
            {
                // playerData is overwritten in place, while the enemy list is cleared and refilled
                // with new copies.
                playerData.Copy(copy.playerData);

                enemyData.Clear();
                for (int i = 0; i < copy.enemyData.Count; i++)
                {
                    enemyData.Add(new GameCharacterData(copy.enemyData[i]));
                }
            }

            public void AddNewEnemyData(Vector3 position)
            {
                // Only one enemy can be added: once the list has an entry, further calls log a
                // warning and add nothing.
                if (enemyData.Count > 0)
                {
                    Debug.LogWarning("Adding more than one enemy currently disabled");
                    return;
                }
                
                enemyData.Add(new GameCharacterData(position));
            }

            public void RemoveEnemyData(GameCharacterData data)
            {
                // GameCharacterData does not override Equals, so List.Remove matches by reference
                // and passing a copy removes nothing.
                enemyData.Remove(data);
            }
        }

        public SceneData sceneData = new SceneData();

        public TrainingExample() { }
        /// <summary>
        /// Field initializers run before this body, so the lists and sceneData that Copy fills
        /// already exist.
        /// </summary>
        public TrainingExample(TrainingExample copy)
        {
            Copy(copy);
        }

        private void Copy(TrainingExample copy)
        {
            name = copy.name;
            
            weight = copy.weight;

            x.Clear();
            x.AddRange(copy.x);
            y.Clear();
            y.AddRange(copy.y);
            yTrain.Clear();
            yTrain.AddRange(copy.yTrain);

            correctPrediction = copy.correctPrediction;
            isTestExample = copy.isTestExample;

            sceneData.Copy(copy.sceneData);
        }

        /// <summary>
        /// Each list grows by appending zeros or shrinks by removing from the end, and the leading
        /// values are kept. With five x values and three features, the last two x values are
        /// dropped; only the counts of the two sets are read.
        /// </summary>
        public void Init(FeatureSet featureSet, HypothesisSet hypothesisSet)
        {
            int featureCount = featureSet.features.Count;
            while (x.Count != featureCount)
            {
                if (x.Count < featureCount)
                {
                    x.Add(0);
                    continue;
                }

                if (x.Count > featureCount)
                {
                    x.RemoveAt(x.Count - 1);
                    continue;
                }
            }

            int hypothesisCount = hypothesisSet.hypothesis.Count;
            while (y.Count != hypothesisCount)
            {
                if (y.Count < hypothesisCount)
                {
                    y.Add(0);
                    continue;
                }

                if (y.Count > hypothesisCount)
                {
                    y.RemoveAt(y.Count - 1);
                    continue;
                }
            }

            while (yTrain.Count != hypothesisCount)
            {
                if (yTrain.Count < hypothesisCount)
                {
                    yTrain.Add(0);
                    continue;
                }

                if (yTrain.Count > hypothesisCount)
                {
                    yTrain.RemoveAt(yTrain.Count - 1);
                    continue;
                }
            }
        }

        public void RemoveFeature(int index)
        {
            // Out-of-range indices are ignored.
            if (index < 0 || index >= x.Count)
                return;

            x.RemoveAt(index);
        }

        /// <summary>
        /// The value is removed first, so nextIndex is a position in the shortened list: moving [a,
        /// b, c] from 0 to 2 gives [b, c, a]. Both indices must be in range, as they are not
        /// checked.
        /// </summary>
        public void ReorderFeature(int previousIndex, int nextIndex)
        {
            float holder = x[previousIndex];
            x.RemoveAt(previousIndex);
            x.Insert(nextIndex, holder);
        }

        /// <summary>
        /// y and yTrain are checked separately, so if one list is shorter than index it is left
        /// alone while the other still loses the entry.
        /// </summary>
        public void RemoveHypothesis(int index)
        {
            if (index >= 0 && index < y.Count)
            {
                y.RemoveAt(index);
            }

            if (index >= 0 && index < yTrain.Count)
            {
                yTrain.RemoveAt(index);
            }
        }

        /// <summary>
        /// The same move is applied to y and yTrain so their entries stay paired, and both lists
        /// must be long enough for the indices.
        /// </summary>
        public void ReorderHypothesis(int previousIndex, int nextIndex)
        {
            float holder = y[previousIndex];
            y.RemoveAt(previousIndex);
            y.Insert(nextIndex, holder);

            holder = yTrain[previousIndex];
            yTrain.RemoveAt(previousIndex);
            yTrain.Insert(nextIndex, holder);
        }

        /// <summary>
        /// The only requirement is a non-empty name.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(name))
                return false;

            return true;
        }
    }
}
