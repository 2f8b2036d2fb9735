/*
 * Replays a recorded AudioRecordData track on a character. The clip plays on the attached
 * AudioSource, and each frame the two recorded 51-value frames around the playback time are
 * interpolated. Elements 22 to 48 of the result are the 27 inputs of blendShapesNeuralNetwork. Its
 * 13 outputs are written to the matching mesh shapes as 0..100 weights. Start must size and reset
 * the network cache before LateUpdate calls Compute.
 */
using UnityEngine;

using SolvaVo.LipSync;
using SolvaVo.MachineLearning;

[RequireComponent(typeof(AudioSource))]
public class GameCharacterTestAudioPlayer : MonoBehaviour
{
	
	public AudioRecordData audioRecordData;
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

   	/// <summary>
   	/// Scratch storage for the network. CreateCacheData reports the size it needs, and Init
   	/// allocates it.
   	/// </summary>
   	private SequentialNeuralNetworkData.CacheData cacheData = new SequentialNeuralNetworkData.CacheData();	
	
	

	float[] weights = new float[51];
	float[] weightsPrevious = new float[51];
	float[] weightsNext = new float[51];
	
	float[] mouthWeights = new float[27];	

	private int[] weightIndex = new int[13];

	private SkinnedMeshRenderer skinnedMeshRenderer;

	private float[] weightsGameCharacter = new float[13];
		
	/// <summary>
	/// Where the next frame search starts. It only moves forward, so frames must be stored in
	/// ascending time.
	/// </summary>
	int previousIndex = 0;
	float time = 0;
	
	private const int MouthBlendShapeCount = 27;

    // Start is called before the first frame update
    void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		
		for(int i = 0; i< 13; i++) 
		{
			 weightIndex[i] = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex("blendShape4."+ GameCharacterBlendShapeLocation.BlendShapeIdToName[i]);
		}
		
		
		// Without a record or a clip the cache is never set up, and LateUpdate returns early under
		// the same test.
		if( audioRecordData == null || audioSource == null || audioRecordData.audioClip == null ) return;
		
		
		int cacheSize = 0;
		cacheSize = blendShapesNeuralNetwork.CreateCacheData(cacheData, cacheSize);
		cacheData.Init(cacheSize);
		
		cacheData.Reset();
		
		audioSource.clip = audioRecordData.audioClip;
		audioSource.Play();
    }

    // Update is called once per frame
    void LateUpdate()
    {
		if( audioRecordData == null || audioSource == null || audioRecordData.audioClip == null ) return;
		
		time = audioSource.time;
		
		int index = previousIndex;
		// Finds the first frame at or after the playback time. If no such frame is left, index
		// stays at previousIndex and the pose holds. The record needs at least one frame, because
		// data[index] is read below.
		for(int i=previousIndex;i<audioRecordData.data.Count;i++)
		{
			if(audioRecordData.data[i].time >= time)
			{
				index = i;
				break;
			}
		}
		// At index 0 both ends are the same frame. InverseLerp then returns 0 and that frame is
		// used as is.
		int prevIndex = index - 1;
		if(prevIndex < 0) prevIndex = 0;
		
		// Example: frames at 1.00 s and 1.10 s with the clip at 1.03 s give a = 0.3.
		float a = Mathf.InverseLerp(audioRecordData.data[prevIndex].time, audioRecordData.data[index].time, time);
		
		for(int j = 0; j<51; j++)
		{
			weightsPrevious[j] = audioRecordData.data[prevIndex].blendShapesData[j];
		}
		
		for(int j = 0; j<51; j++)
		{
			weightsNext[j] = audioRecordData.data[index].blendShapesData[j];
		}
		
		for(int j = 0; j<51; j++)
		{
			weights[j] = Mathf.Lerp(weightsPrevious[j], weightsNext[j], a); 
		}
		
		// Copies record elements 22 to 48, in order, into mouth inputs 0 to 26.
		mouthWeights[0] = weights[22]; 
		mouthWeights[1] = weights[23]; 
		mouthWeights[2] = weights[24]; 
		mouthWeights[3] = weights[25]; 
		mouthWeights[4] = weights[26]; 
		mouthWeights[5] = weights[27]; 
		mouthWeights[6] = weights[28]; 
		mouthWeights[7] = weights[29]; 
		mouthWeights[8] = weights[30]; 
		mouthWeights[9] = weights[31]; 
		mouthWeights[10] = weights[32]; 
		mouthWeights[11] = weights[33]; 
		mouthWeights[12] = weights[34]; 
		mouthWeights[13] = weights[35]; 
		mouthWeights[14] = weights[36]; 
		mouthWeights[15] = weights[37]; 
		mouthWeights[16] = weights[38]; 
		mouthWeights[17] = weights[39]; 
		mouthWeights[18] = weights[40]; 
		mouthWeights[19] = weights[41]; 
		mouthWeights[20] = weights[42]; 
		mouthWeights[21] = weights[43]; 
		mouthWeights[22] = weights[44]; 
		mouthWeights[23] = weights[45]; 
		mouthWeights[24] = weights[46]; 
		mouthWeights[25] = weights[47]; 
		mouthWeights[26] = weights[48]; 
		
		int cachePosition = 0;
		
		// Compute returns the next cache position. Starting at 0 matches the single
		// CreateCacheData call in Start.
		cachePosition = blendShapesNeuralNetwork.Compute(mouthWeights, weightsGameCharacter, cacheData, cachePosition);
		
        for(int i = 0; i< 13; i++)
		{
			if( weightIndex[i] >= 0 )
			{
				skinnedMeshRenderer.SetBlendShapeWeight(weightIndex[i], weightsGameCharacter[i] * 100.0f);
			}
        }
		
        previousIndex = index;
    }
}
