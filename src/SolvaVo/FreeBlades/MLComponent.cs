/*
 * Picks the AI's next action by taking the highest output of a saved model fed with the current
 * scene. BestHypothesis builds a scene snapshot from the AI's target through CurrentScene, passes
 * it to Predict, and returns the index of the largest output. Predict uses the saved data of the
 * algorithm that algorithmType selects. It looks up each saved feature id through FeatureValue,
 * which encodes the target's state with StateOf and applies the transform set in featureSet. It
 * then multiplies the normalized row through theta matrices rebuilt by ToMatrix. Only the first
 * enemy in a scene is ever read.
 */
using SolvaVo.MachineLearning;
using SolvaVo.MathUtils;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Chooses the AI's next action with a trained model. The scene around the AI (itself and the
    /// enemy it targets) is turned into the features the model was saved with, the saved network or
    /// regression is evaluated, and the hypothesis with the highest output wins.
    /// </summary>
    public class MLComponent : MonoBehaviour
    {
        public MachineLearningAlgorithm machineLearning = new MachineLearningAlgorithm();
        /// <summary>
        /// FeatureValue looks up each feature's transform here by id; an id missing from this set
        /// is used as its raw value.
        /// </summary>
        public FeatureSet featureSet = new FeatureSet();
        public HypothesisSet hypothesisSet = new HypothesisSet();

        public int HypothesisCount()
        {
            return hypothesisSet.hypothesis.Count;
        }

        /// <summary>
        /// Index into the hypothesis set, or -1 when the model has not been trained.
        /// </summary>
        public int BestHypothesis()
        {
            float[] output = Predict(CurrentScene());
            int best = -1;
            // Predict returns null when no model is saved, so the loop is skipped and -1 comes
            // back. The comparison is strict, so ties keep the lowest index: outputs {0.2, 0.7,
            // 0.7} give 1.
            for (int i = 0; output != null && i < output.Length; i++)
            {
                if (best < 0 || output[i] > output[best])
                {
                    best = i;
                }
            }
            return best;
        }

        /// <summary>
        /// The AI's own position, and its current target (or the nearest player when it has none)
        /// with the target's state and whether the AI holds an attack or wait slot on it.
        /// </summary>
        private TrainingExample.SceneData CurrentScene()
        {
            TrainingExample.SceneData scene = new TrainingExample.SceneData();
            scene.playerData.position = transform.position;
            AiController aiController = GetComponent<AiController>();
            ITargetable target = aiController != null ? aiController.GetTarget() : null;
            if (target == null)
            {
                // Without an AiController, or with no current target, the nearest player stands in
                // as the enemy.
                target = GameManager.GetNearestPlayerCharacter(transform.position);
            }
            if (target == null)
            {
                // With no enemy in the scene, every enemy feature evaluates to 0: EnemyIsAvailable
                // is 0 and all distances are zero.
                return scene;
            }
            TrainingExample.SceneData.GameCharacterData enemy = new TrainingExample.SceneData.GameCharacterData(target.GetPosition());
            // The attack slot is checked first, so an AI holding both slots is encoded as being in
            // the attack area. stateArea stores a feature id, so FeatureValue can compare it
            // directly.
            if (aiController != null && aiController.HasTargetAttack())
            {
                enemy.stateArea = (int)AiFeatureType.EnemyIsAttackAreaAvailable;
            }
            else if (aiController != null && aiController.HasTargetWait())
            {
                enemy.stateArea = (int)AiFeatureType.EnemyIsWaitAreaAvailable;
            }
            // A target that is not a GameCharacter is encoded as Invalid.
            enemy.state = (int)StateOf(target as GameCharacter);
            scene.enemyData.Add(enemy);
            return scene;
        }

        private static AiFeatureType StateOf(GameCharacter character)
        {
            if (character == null)
            {
                return AiFeatureType.Invalid;
            }
            // The first matching check wins, so each enemy gets exactly one state. For example, a
            // knocked-down character that also guards reports a knockdown state.
            if (character.Knockdown())
            {
                return character.KnockdownGetUp() ? AiFeatureType.EnemyStateKnockdownGetUp : AiFeatureType.EnemyStateKnockdown;
            }
            if (character.IsGuardBreakActive()) return AiFeatureType.EnemyStateGuardBreak;
            if (character.IsParryStandardStaggerActive()) return AiFeatureType.EnemyStateParryStandardStagger;
            if (character.IsParryFinisherStaggerActive()) return AiFeatureType.EnemyStateParryFinisherStagger;
            if (character.IsParryStandardActive()) return AiFeatureType.EnemyStateParryStandard;
            if (character.IsParryFinisherActive()) return AiFeatureType.EnemyStateParryFinisher;
            if (character.IsGuardActive()) return AiFeatureType.EnemyStateGuarding;
            if (character.IsAttackActive()) return AiFeatureType.EnemyStateAttacking;
            return AiFeatureType.Invalid;
        }

        private float FeatureValue(TrainingExample.SceneData scene, int featureId)
        {
            // Only the first enemy is read; its offset from the AI gives the three distance
            // features.
            TrainingExample.SceneData.GameCharacterData enemy = scene.enemyData.Count > 0 ? scene.enemyData[0] : null;
            Vector3 distance = enemy != null ? enemy.position - scene.playerData.position : Vector3.zero;
            float value;
            switch ((AiFeatureType)featureId)
            {
                case AiFeatureType.EnemyIsAvailable: value = enemy != null ? 1f : 0f; break;
                case AiFeatureType.EnemyIsAttackAreaAvailable:
                // Each of these two ids is 1 only when the enemy's stateArea equals that very id.
                case AiFeatureType.EnemyIsWaitAreaAvailable: value = enemy != null && enemy.stateArea == featureId ? 1f : 0f; break;
                case AiFeatureType.EnemyDistanceX: value = distance.x; break;
                case AiFeatureType.EnemyDistanceY: value = distance.y; break;
                case AiFeatureType.EnemyDistanceZ: value = distance.z; break;
                // Every other id is treated as a state flag: 1 only when the enemy's encoded state
                // equals that id.
                default: value = enemy != null && enemy.state == featureId ? 1f : 0f; break;
            }
            Feature feature = featureSet.features.Find(f => f.id == featureId);
            switch (feature != null ? feature.type : FeatureType.Original)
            {
                // Squaring drops the sign, so -3 gives 9. SquareRoot keeps it, so -4 gives -2.
                case FeatureType.PowerOfTwo: return value * value;
                case FeatureType.SquareRoot: return Mathf.Sign(value) * Mathf.Sqrt(Mathf.Abs(value));
                default: return value;
            }
        }

        /// <summary>
        /// One output per hypothesis from the saved model: inputs are scaled by the saved mean and
        /// range, a bias of 1 leads each layer, and the network applies its activation per layer.
        /// </summary>
        private float[] Predict(TrainingExample.SceneData scene)
        {
            bool network = machineLearning.algorithmType == MachineLearningAlgorithm.AlgorithmType.NeuralNetwork;
            NeuralNetworkSaveData networkData = machineLearning.neuralNetwork.saveData;
            LinearRegressionSaveData regressionData = machineLearning.linearRegression.saveData;
            int[] xId = network ? networkData.xId : regressionData.xId;
            float[] mu = network ? networkData.mu : regressionData.mu;
            float[] sigma = network ? networkData.sigma : regressionData.sigma;
            // An empty xId or theta means the model was never trained. Returning null makes
            // BestHypothesis report -1.
            if (xId == null || (network ? networkData.theta == null : regressionData.theta == null))
            {
                return null;
            }
            // The input is a single row whose column 0 is the bias. Inputs 1..n follow the order
            // of xId.
            Matrix a = new Matrix(1, xId.Length + 1);
            a[0, 0] = 1f;
            for (int i = 0; i < xId.Length; i++)
            {
                // mu and sigma are indexed in step with xId, so a feature with raw value 5, mean 3
                // and range 2 becomes 1.
                a[0, i + 1] = (FeatureValue(scene, xId[i]) - mu[i]) / sigma[i];
            }
            if (network)
            {
                for (int layer = 0; layer < networkData.theta.Length; layer++)
                {
                    if (layer > 0)
                    {
                        // The first layer already carries the bias column from above; every later
                        // layer needs a new leading column of ones.
                        a = Matrix.AddBeginColumnOnes(a);
                    }
                    // Each theta must have one row more than the width of the current activation
                    // row; its column count becomes the new width.
                    a = a * ToMatrix(networkData.theta[layer]);
                    // Only the Logistic cost applies the sigmoid. With any other cost, every layer
                    // stays linear.
                    if (networkData.costFunctionType == NeuralNetwork.CostFunctionType.Logistic)
                    {
                        a = Matrix.Logistic(a);
                    }
                }
            }
            else
            {
                // The regression's flat theta is wrapped as (n+1) rows by p columns, giving one
                // output per column.
                a = a * ToMatrix(new NeuralNetworkSaveData.Matrix { rows = xId.Length + 1, cols = regressionData.p, matrix = regressionData.theta });
            }
            float[] output = new float[a.cols];
            for (int i = 0; i < output.Length; i++)
            {
                output[i] = a[0, i];
            }
            return output;
        }

        private static Matrix ToMatrix(NeuralNetworkSaveData.Matrix saved)
        {
            Matrix m = new Matrix(saved.rows, saved.cols);
            // The saved values are read column by column. With rows=2, cols=2 and {a,b,c,d}, the
            // result is m[0,0]=a, m[1,0]=b, m[0,1]=c, m[1,1]=d.
            for (int c = 0, index = 0; c < saved.cols; c++)
            {
                for (int r = 0; r < saved.rows; r++)
                {
                    m[r, c] = saved.matrix[index++];
                }
            }
            return m;
        }
    }
}
