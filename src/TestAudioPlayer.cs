/*
 * Plays an AudioRecordData clip and poses a mesh directly with the 51 recorded values,
 * interpolated between the frames around the playback time. The work runs in FixedUpdate, so the
 * pose updates at the physics rate rather than once per rendered frame.
 */
using UnityEngine;

using SolvaVo.LipSync;

[RequireComponent(typeof(AudioSource))]
public class TestAudioPlayer : MonoBehaviour
{
	
	public AudioRecordData audioRecordData;
	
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

	
	float[] weightsPrevious = new float[51];
	float[] weightsNext = new float[51];

	/// <summary>
	/// Indices of the 51 shapes named "blendShape2." plus each name from ARBlendShapeLocation. An
	/// entry is -1 where the mesh lacks that shape.
	/// </summary>
	private int[] weightIndex = new int[51];

	private SkinnedMeshRenderer skinnedMeshRenderer;
		
	int previousIndex = 0;
	float time = 0;

    // Start is called before the first frame update
    void Start()
    {
        skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
		
		for(int i=0; i<51; i++) 
		{
			weightIndex[i] = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex("blendShape2." + ARBlendShapeLocation.BlendShapeIdToName[i]);
		}
		if( audioRecordData == null || audioSource == null || audioRecordData.audioClip == null ) return;
		
		audioSource.clip = audioRecordData.audioClip;
		audioSource.Play();
    }

    // Update is called once per frame
    void FixedUpdate()
    {
		if( audioRecordData == null || audioSource == null || audioRecordData.audioClip == null ) return;
		
		time = audioSource.time;
		
		int index = previousIndex;
		// Searches forward from the last match for the first frame at or after the playback time.
		// Past the last frame the index stays put, and data must not be empty.
		for(int i=previousIndex;i<audioRecordData.data.Count;i++)
		{
			if(audioRecordData.data[i].time >= time)
			{
				index = i;
				break;
			}
		}
		int prevIndex = index - 1;
		if(prevIndex < 0) prevIndex = 0;
		
		// Gives a fraction from 0 to 1 between the two frames. At the first frame both ends match
		// and the fraction is 0.
		float a = Mathf.InverseLerp(audioRecordData.data[prevIndex].time, audioRecordData.data[index].time, time);
		
		for(int j = 0; j<51; j++)
		{
			weightsPrevious[j] = audioRecordData.data[prevIndex].blendShapesData[j];
			weightsNext[j] = audioRecordData.data[index].blendShapesData[j];
			if( weightIndex[j] >= 0 )
			{
				// Values are multiplied by 100 before they are written.
				skinnedMeshRenderer.SetBlendShapeWeight(weightIndex[j], Mathf.Lerp(weightsPrevious[j], weightsNext[j], a) * 100.0f);
			}
		}
		
        previousIndex = index;
    }
}
