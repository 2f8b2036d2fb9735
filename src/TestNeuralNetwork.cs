/*
 * Runs lipSyncNeuralNetwork twice at startup on a 256-value input of all ones and logs its 27
 * outputs after each pass.
 */
using UnityEngine;

using SolvaVo.MachineLearning;

public class TestNeuralNetwork : MonoBehaviour
{

    public SequentialNeuralNetworkData lipSyncNeuralNetwork;

    SequentialNeuralNetworkData.CacheData cacheData = new SequentialNeuralNetworkData.CacheData();
	
	float[] mouthWeights = new float[27];
	
	private const int MouthBlendShapeCount = 27;
	
	private const int spectrumSamples = 256;
	
	private float[] spectrumData;

    // Start is called before the first frame update
    void Start()
    {
        Compute();
    }

	void Compute()
	{
		spectrumData = new float[spectrumSamples];
		for(int i=0;i<spectrumSamples;i++)
		{
			spectrumData[i] = 1.0f;
		}
		
		int cacheSize = 0;
		cacheSize = lipSyncNeuralNetwork.CreateCacheData(cacheData, cacheSize);
		
		cacheData.Init(cacheSize);
		cacheData.Reset();
		// The cache is reset only once, before both passes, so any state Compute keeps in it
		// carries into pass 1. Each pass restarts at cache position 0.
		for(int i=0;i<2;i++)
		{
			int cachePosition = 0;
			cachePosition = lipSyncNeuralNetwork.Compute(spectrumData, mouthWeights, cacheData, cachePosition);
			
			string msg = i.ToString() + ":";
			
			for(int j=0;j<mouthWeights.Length;j++)
			{
				msg += " " + mouthWeights[j].ToString();
			}
			
			// Logs the pass number followed by every output, separated by spaces.
			Debug.Log(msg);
		}
	}
}
