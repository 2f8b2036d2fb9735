using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using SolvaVo.FreeBlades;
using SolvaVo.MachineLearning;
using UnityEngine;
using Xunit;

public class MachineLearningTests : EngineTest
{
    MLComponent ml;
    PlayMakerFSM ai;

    // A kappa whose AI graph asks its learned model whether to attack or to approach the hero.
    GameEnemy Kappa(int events = 2)
    {
        // Each call replaces the ml and ai fields with those of the new kappa.
        return Level.Enemy(Vector3.zero, kappa =>
        {
            ml = kappa.gameObject.AddComponent<MLComponent>();
            // The order of adding fixes the indices: x[0] is enemy available, x[1] distance; y[0]
            // attack, y[1] approach.
            ml.featureSet.features.Add(new Feature { name = "Enemy", id = (int)AiFeatureType.EnemyIsAvailable });
            ml.featureSet.features.Add(new Feature { name = "Distance", id = (int)AiFeatureType.EnemyDistanceZ });
            ml.hypothesisSet.hypothesis.Add(new Hypothesis { name = "Attack", id = (int)AiHypothesisType.Attack1 });
            ml.hypothesisSet.hypothesis.Add(new Hypothesis { name = "Approach", id = (int)AiHypothesisType.MoveToAttackArea });
            ai = kappa.FSM;
            var decide = new FsmAiMachineLearning
            {
                Events = new[] { FsmEvent.GetFsmEvent("ATTACK"), FsmEvent.GetFsmEvent("APPROACH") }[..events],
                FailedEvent = FsmEvent.GetFsmEvent("FAILED"),
            };
            ai.Fsm.AddState("Decide", decide).AddTransition("ATTACK", "Attack").AddTransition("APPROACH", "Approach").AddTransition("FAILED", "Failed");
            ai.Fsm.AddState("Attack");
            ai.Fsm.AddState("Approach");
            ai.Fsm.AddState("Failed");
        });
    }

    // Trains the model as the AI editor does: examples of the hero up to 2 m ahead labelled
    // attack, from 4 m on labelled approach, every iteration of the algorithm, then saved.
    TrainingSet Train(MachineLearningAlgorithm.AlgorithmType type)
    {
        var set = new TrainingSet();
        foreach (float z in new[] { 0.5f, 1f, 1.5f, 2f, 4f, 6f, 8f, 10f })
        {
            var example = new TrainingExample();
            example.Init(ml.featureSet, ml.hypothesisSet);
            example.x[0] = 1f;
            example.x[1] = z;
            // The 3 m split labels 0.5 to 2 m as attack and 4 to 10 m as approach.
            example.y[z < 3f ? 0 : 1] = 1f;
            set.examples.Add(example);
        }
        var model = ml.machineLearning;
        model.algorithmType = type;
        model.neuralNetwork.algorithmType = NeuralNetwork.AlgorithmType.Backpropagation;
        model.neuralNetwork.costFunctionType = NeuralNetwork.CostFunctionType.Logistic;
        model.neuralNetwork.hiddenLayerSize.Add(3);
        model.neuralNetwork.alpha = 1f;
        model.neuralNetwork.numberOfIterations = 2000;
        // Seeds Unity's random generator so each run starts from the same state.
        Random.InitState(3);
        Assert.True(model.InitLearning());
        Assert.True(model.AddTrainingSet(set));
        for (int i = 0; i < model.NumberOfIterations(); i++)
        {
            // The progress passed runs from 0 up to just under 1.
            model.Learn((float)i / model.NumberOfIterations());
        }
        model.Save(ml.featureSet);
        return set;
    }

    string Decide()
    {
        // Entering Decide fires the chosen event at once, so the state reached names the decision.
        ai.SetState("Decide");
        return ai.ActiveStateName;
    }

    [Fact]
    public void TheAiTakesTheBestHypothesisOfItsTrainedNetwork()
    {
        var kappa = Kappa();
        var hero = Level.Hero(GamePlayer.PlayerName.Wilhelm, new Vector3(0f, 0f, 1f));
        EngineLoop.Frame();
        Train(MachineLearningAlgorithm.AlgorithmType.NeuralNetwork);

        // With the hero 1 m ahead, hypothesis 0, attack, scores best.
        Assert.Equal(0, ml.BestHypothesis());
        Assert.Equal("Attack", Decide());
        hero.transform.position = new Vector3(0f, 0f, 7f);
        // 7 m lies between the approach examples at 6 and 8 m.
        Assert.Equal("Approach", Decide());
    }

    [Fact]
    public void ALinearModelTrainedOnTheSameExamplesDecidesTheSameWay()
    {
        Kappa();
        var hero = Level.Hero(GamePlayer.PlayerName.Wilhelm, new Vector3(0f, 0f, 1.5f));
        EngineLoop.Frame();
        Train(MachineLearningAlgorithm.AlgorithmType.LinearRegression);

        Assert.Equal("Attack", Decide());
        hero.transform.position = new Vector3(0f, 0f, 9f);
        Assert.Equal("Approach", Decide());
    }

    [Fact]
    public void WithoutATrainedModelOrAnEventForEachHypothesisTheAiFails()
    {
        Kappa();
        Level.Hero(GamePlayer.PlayerName.Wilhelm, new Vector3(0f, 0f, 1f));
        EngineLoop.Frame();
        // Without a trained model there is no best hypothesis.
        Assert.Equal(-1, ml.BestHypothesis());
        Assert.Equal("Failed", Decide());

        Kappa(events: 1);
        EngineLoop.Frame();
        Train(MachineLearningAlgorithm.AlgorithmType.NeuralNetwork);
        // Trained, but with one event for two hypotheses the AI still fails.
        Assert.Equal("Failed", Decide());
    }
}
