/*
 * Drives a character's mouth live from audio through two chained networks. Each LateUpdate builds
 * a 257-value input: the RMS level of the latest output samples, then 256 spectrum bins.
 * lipSyncNeuralNetwork maps this input to weights, and the first 27 of them feed
 * blendShapesNeuralNetwork. Its 13 outputs set the mesh shapes, scaled by volume and by 100. Both
 * networks share one cache, which is sized in Start and walked in the same network order in
 * LateUpdate.
 */
using UnityEngine;

using SolvaVo.LipSync;
using SolvaVo.MachineLearning;

[RequireComponent(typeof(AudioSource))]
public class GameCharacterTestLipSync : MonoBehaviour
{
	
	public AudioClip audioClip;
	public SequentialNeuralNetworkData lipSyncNeuralNetwork;
    public SequentialNeuralNetworkData blendShapesNeuralNetwork;
	
	private AudioSource audioSource_;

	public AudioSource audioSource
	{
		get
		{
			if( audioSource_ == null )
			{
				audioSource_ = GetComponent<AudioSource>();
			}
			
			return audioSource_;
		}
	}


	SequentialNeuralNetworkData.CacheData cacheData = new SequentialNeuralNetworkData.CacheData();
	
	float[] weights = new float[51];
	float[] mouthWeights = new float[27];
	
	private int[] weightIndex = new int[13];

	private SkinnedMeshRenderer skinnedMeshRenderer;

	private float[] weightsGameCharacter = new float[13];
	
	private const int MouthBlendShapeCount = 27;
	
	private const int spectrumSamples = 256;
	private const int samplesNumber = 256;
	public const FFTWindow spectrumWindow = FFTWindow.Rectangular;
	/// <summary>
	/// One RMS value followed by 256 spectrum bins.
	/// </summary>
	private const int AudioWeightsCount = 257;
	
	private float[] spectrumData;
	private float[] samplesData;
	
	float[] audioWeights = new float[AudioWeightsCount];
	
	public float volume = 10.0f;
	
    // Start is called before the first frame update
    void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();

		// The shape names are taken to share a prefix up to the last dot in the first shape's
		// name, so "head.Smile" gives "head.". With no dot or no shapes, the prefix stays empty.
		string blendShapeNameRoot = "";
		if(skinnedMeshRenderer.sharedMesh.blendShapeCount > 0)
		{
			string blendShapeName0 = skinnedMeshRenderer.sharedMesh.GetBlendShapeName(0);
			int dot = blendShapeName0.LastIndexOf(".");
			if(dot >= 0)
			{
				blendShapeNameRoot = blendShapeName0.Substring(0, dot + 1);
			}
		}
		
		for(int i = 0; i<13; i++) 
		{
			weightIndex[i] = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex(blendShapeNameRoot + GameCharacterBlendShapeLocation.BlendShapeIdToName[i]);
		}
		
		if( audioSource == null || audioClip == null ) return;
		
		spectrumData = new float[spectrumSamples];
		samplesData = new float[samplesNumber];
		
		int cacheSize = 0;
		// Each call adds its network's need to the running size, so the cache holds both regions
		// in this order.
		cacheSize = lipSyncNeuralNetwork.CreateCacheData(cacheData, cacheSize);
		cacheSize = blendShapesNeuralNetwork.CreateCacheData(cacheData, cacheSize);
		cacheData.Init(cacheSize);
		
		cacheData.Reset();
		
		audioSource.clip = audioClip;
		audioSource.Play();
    }

    // Update is called once per frame
    void LateUpdate()
    {
		if( audioSource == null || audioClip == null ) return;
		
		audioSource.GetOutputData(samplesData,0);
		
		float sum = 0;
		
		for (int i = 0; i < samplesNumber; i++) 
        {
            sum += samplesData[i] * samplesData[i]; 
        }
		// Root mean square of the 256 samples. If every sample is 0.5, the sum is 64 and the RMS
		// is 0.5.
		float rmsValue = Mathf.Sqrt(sum / samplesNumber);
		
		audioSource.GetSpectrumData(spectrumData,0,spectrumWindow);
		
		audioWeights[0] = rmsValue;
		System.Array.Copy(spectrumData, 0, audioWeights, 1, spectrumSamples);
		
		int cachePosition = 0;
		
		// The returned position is where the second network's region starts, in the same order as
		// in Start.
		cachePosition = lipSyncNeuralNetwork.Compute(audioWeights, weights, cacheData, cachePosition);
		
		for(int i = 0; i<MouthBlendShapeCount; i++)
		{
			mouthWeights[i] = weights[i];
		}
		
		cachePosition = blendShapesNeuralNetwork.Compute(mouthWeights, weightsGameCharacter, cacheData, cachePosition);
		
        for(int i = 0; i< 13; i++)
		{
			if( weightIndex[i] >= 0 )
			{
				// Here volume scales the network output, not the audio input.
				skinnedMeshRenderer.SetBlendShapeWeight(weightIndex[i], weightsGameCharacter[i] * volume * 100.0f);
			}
        }
    }
}
