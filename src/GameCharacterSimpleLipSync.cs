/*
 * Plays audioClip on the attached AudioSource and moves one mouth blend shape with its loudness in
 * a fixed frequency band. Start looks up 13 blend shape indices by name and starts playback. Each
 * LateUpdate reads the spectrum, averages the bins between frqLow and frqHigh, smooths the result
 * over filterTime seconds, multiplies by volume and clamps it to 0..1. Only entry 3 of
 * weightsGameCharacter is ever set, so every other shape that was found is written as 0 each
 * frame.
 */
using System.Runtime.CompilerServices;
using SolvaVo.LipSync;

using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class GameCharacterSimpleLipSync : MonoBehaviour
{
	public AudioClip audioClip;
	
	private AudioSource audioSource_;

	/// <summary>
	/// Fetched on first use and then cached. RequireComponent keeps a source on the object.
	/// </summary>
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
	/// Mesh indices for the 13 character shapes. An entry is -1 where the mesh has no shape of that
	/// name.
	/// </summary>
	private int[] weightIndex = new int[13];

	private SkinnedMeshRenderer skinnedMeshRenderer;

	/// <summary>
	/// Per-shape weights in 0..1, multiplied by 100 when written to the mesh.
	/// </summary>
	private float[] weightsGameCharacter = new float[13];

	public float volume = 10.0f;

	public float frqLow = 200.0f;
	public float frqHigh = 800.0f;
	public float filterTime = 0.1f;

	private const int spectrumSamples = 256;
	private const int samplesNumber = 256;
	public const FFTWindow spectrumWindow = FFTWindow.Rectangular;
	private const int AudioWeightsCount = 256;
	private const int sizeFilter = 64;

	private float[] spectrumData;
	private float[] samplesData;
	
	// Start is called before the first frame update
	void Start()
    {
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();

		for(int i = 0; i<	13; i++) 
		{
			// GetBlendShapeIndex returns -1 when the name is missing, and LateUpdate skips those
			// entries.
			weightIndex[i] = skinnedMeshRenderer.sharedMesh.GetBlendShapeIndex("blendShape4."+GameCharacterBlendShapeLocation.BlendShapeIdToName[i]);
		}
		
		// The buffers are allocated only when there is a clip to play. LateUpdate returns under
		// the same test, so it never reads them unallocated.
		if( audioSource == null || audioClip == null ) return;
		
		spectrumData = new float[AudioWeightsCount];
		samplesData = new float[samplesNumber];
		
		audioSource.clip = audioClip;
		audioSource.Play();
    }
	
	public class FilterElement
	{
		public float filter;
		public float time;
	}
	
	public class FixedFilterArray:ListArray<FilterElement>
	{
		float time;
		
		//*******************
		public FixedFilterArray(int _size):base(_size)
		{
			size = _size;
		}
		
		//************************
		public void Reset()
		{
			Clear();
		}
		
		//************************
		public void AddFilter(float _filter, float _time)
		{
			FilterElement lElement = GetNext();
			lElement.filter = _filter;
			lElement.time = _time;
		}
		
		//************************
		public float GetFilter(float maxTime)
		{
			float lFilter = 0;
			float lTime = 0;
			FilterElement lElement;
			
			float lastTime = 0;
			int num = 0;
			if(Count() > 0)
			{
				lElement = Get(Count()-1);
				lFilter += lElement.filter;
				lastTime = lElement.time;
				num++;
			}
			for(int i = Count()-2; i >= 0; i--)
			{
				lElement = Get(i);
				lFilter += lElement.filter;
				lTime += lastTime - lElement.time;
				lastTime = lElement.time;
				num++;
				if(lTime >= maxTime)
					break;
			}
			
			if (num > 0)
			{
				return lFilter/num;
			}
			else
			{
				return lFilter;
			}
		}
		
	} //End of TimeFilterArray
	
	FixedFilterArray filterFixedArray = new FixedFilterArray(sizeFilter);
	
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
		
		audioSource.GetSpectrumData(spectrumData,0,spectrumWindow);
		
		// Integer division of the output rate, so 48000 gives a top frequency of 24000 Hz.
		float frqMax = AudioSettings.outputSampleRate/2;
		
		float audio = TimeMovingAverage(BandVol(frqLow,frqHigh,spectrumData, AudioWeightsCount, frqMax)) * volume;
		
		// Example: a band average of 0.05 times volume 10 gives 0.5, which becomes 50 once
		// written. Any band average above 0.1 saturates at 100.
		audio = Mathf.Clamp01(audio);
		
		// Slot 3 is the only slot that carries the audio value.
		weightsGameCharacter[3] = audio;
		
        for(int i = 0; i< 13; i++)
		{
			if( weightIndex[i] >= 0 )
			{
				skinnedMeshRenderer.SetBlendShapeWeight(weightIndex[i], weightsGameCharacter[i] * 100.0f);
			}
        }
    }
	
	//***************************
	private float TimeMovingAverage(float sample)
    {
		if( filterTime <= 0.0f ) return sample;
	
		filterFixedArray.AddFilter(sample, Time.time);
		return filterFixedArray.GetFilter(filterTime);
    }	
	
	/// <summary>
	/// BandPass our Spectrum value
	/// </summary>
	public static float BandVol(float fLow, float fHigh, float[] spectrumData, int spectrumDataSize, float fMax)
	{
		fLow = Mathf.Clamp (fLow, 20, fMax); // limit low...
		fHigh = Mathf.Clamp (fHigh, fLow, fMax); // and high frequencies

		int n1 = Mathf.Min(Mathf.FloorToInt(fLow * spectrumDataSize / fMax), spectrumDataSize - 1);
		int n2 = Mathf.Min(Mathf.FloorToInt(fHigh * spectrumDataSize / fMax), spectrumDataSize - 1);
		 
		float sum = 0;
		// average the volumes of frequencies fLow to fHigh
		for (int i = n1; i <= n2; i++) {
			sum += spectrumData[i] ;
		}
		return sum / (n2 - n1 + 1);
	}
}
