/*
 * Drives a face's blend shapes in LateUpdate from two layers: an emotion crossfade and an
 * audio-driven mouth value. Emotion poses are found by name through faceEmotionsIds. They are
 * blended from the previous pose to the current one by faceEmotionLayerWeight on every mapped slot
 * except 3. Slot 3 gets the lip-sync value: the volume of the current AudioSource's spectrum
 * between frqLow and frqHigh, smoothed over filterTime seconds, scaled, and faded in or out.
 * Initialize must run before LateUpdate, because it fetches the renderer and allocates the
 * spectrum buffer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using SolvaVo.LipSync;

using UnityEngine;
using SolvaVo.FreeBlades;

[RequireComponent(typeof(SkinnedMeshRenderer))]
public class GameCharacterFaceAnimation : MonoBehaviour
{

	/// <summary>
	/// Maps each of the 35 emotion slots to a mesh blend shape index. A negative entry skips that
	/// slot, and slot 3 is kept for the lip-sync value.
	/// </summary>
	[SerializeField]
	private int[] weightIndex = new int[35];

	public FaceEmotion[] faceEmotions = new FaceEmotion[0];
	public Dictionary<string, int> faceEmotionsIds = new Dictionary<string, int>();

	/// <summary>
	/// -1 means no emotion, and the blend then uses the shape's current mesh weight for that side.
	/// </summary>
	private int previousFaceEmotionId = -1;
	private int currentFaceEmotionId = -1;

	private float time;

	private SkinnedMeshRenderer skinnedMeshRenderer;

	public float defaultVolume = 10.0f;

	public float frqLow = 200.0f;
	public float frqHigh = 800.0f;
	public float filterTime = 0.1f;

	private const int spectrumSamples = 256;
	private const int samplesNumber = 256;
	public const FFTWindow spectrumWindow = FFTWindow.Rectangular;
	private const int AudioWeightsCount = 256;
	private const int sizeFilter = 64;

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
	
	private float[] spectrumData;
	
	private bool initialized = false;
	
    private void OnEnable()
    {
		Initialize();
    }
	
	private void Start()
	{
		Initialize();
	}
	
	private void Initialize()
	{
		// This runs before the guard, so every re-enable resets currentVolume to defaultVolume.
		SetFaceVolume(GetFaceDefaultVolume());
		
		if( initialized ) return;
		
		skinnedMeshRenderer = GetComponent<SkinnedMeshRenderer>();
        spectrumData = new float[AudioWeightsCount];
		
		faceEmotionsIds.Clear();
			
		for(int i = 0; i<faceEmotions.Length; i++) 
		{
			// Dictionary.Add throws on a repeated Emotion name, and a null array entry also throws
			// here.
			faceEmotionsIds.Add(faceEmotions[i].Emotion,i);
		}
		
		initialized = true;
	}
	
	
	
	public void StartFaceEmotion(string emotionName)
	{
		int id = -1;
		if( string.IsNullOrEmpty( emotionName ) == false && faceEmotionsIds.TryGetValue( emotionName, out id ) == false )
		{
			// TryGetValue writes 0 on a miss, so this reset stops an unknown name from selecting
			// emotion 0.
			id = -1;
		}
		
		previousFaceEmotionId = currentFaceEmotionId;
		currentFaceEmotionId = id;
	}	
	
	
	[Range(0.0f,1.0f)]
	public float faceEmotionLayerWeight = 0.0f;
	
	public void SetFaceEmotionWeight(float weight)
	{
		faceEmotionLayerWeight = weight;
	}
	
	/// <summary>
	/// Example: with layer weight 0.25, a previous pose value of 40 and a current value of 80, the
	/// slot gets Lerp(40, 80, 0.25) = 50.
	/// </summary>
	public void LateUpdateFaceEmotion()
	{
		if( previousFaceEmotionId < 0 && currentFaceEmotionId < 0 )
		{
			faceEmotionLayerWeight = 0.0f;
			return;
		}

		float prevWeight = 1.0f - faceEmotionLayerWeight;		
		for(int i = 0; i< 35; i++)
		{
			// Slot 3 is skipped because LateUpdateLipSync writes it.
			if( weightIndex[i] >= 0 && i != 3 )
			{
				float blend0;
				// Each side is read only when it has weight: at weight 0 the Lerp returns blend0
				// anyway, and at weight 1 it returns blend1.
				if( prevWeight > 0.0f )
				{
					if( previousFaceEmotionId < 0 )
					{
						blend0 = skinnedMeshRenderer.GetBlendShapeWeight(weightIndex[i]);
					}
					else
					{
						blend0 = faceEmotions[previousFaceEmotionId].Blends[i];
					}
				}
				else
				{
					blend0 = 0;
				}
				
				float blend1;
				if( faceEmotionLayerWeight > 0.0f )
				{
					if( currentFaceEmotionId < 0 )
					{
						blend1 = skinnedMeshRenderer.GetBlendShapeWeight(weightIndex[i]);
					}
					else
					{
						blend1 = faceEmotions[currentFaceEmotionId].Blends[i];
					}
				}
				else
				{
					blend1 = 0;
				}
				
				
				SetBlendshape(weightIndex[i], Mathf.Lerp( blend0, blend1, faceEmotionLayerWeight ) );
			}
        }
		
	}

	
	public void SetOwner(GameCharacter Owner)
	{
	}
	
    
	
	private AudioSource currentAudioSource;

	/// <summary>
	/// A non-null source puts the lip-sync layer at full weight at once, with no fade-in.
	/// </summary>
	public void PlayTalk(SceneTalkManager.CurrentTalk currentTalk)
	{

		currentAudioSource = currentTalk.audioSource.AS;

        if (currentAudioSource != null)
		{
			lipSyncLayerWeight = 1.0f;
		}

	}

	private void LateUpdate()
    {		
		LateUpdateFaceEmotion();
		LateUpdateLipSync();
    }

	public float GetFaceDefaultVolume()
	{
		return defaultVolume;
	}

	public float GetFaceVolume()
	{
		return currentVolume;
	}

	[Range(0.0f,1.0f)]
    private float lipSyncLayerWeight = 0.0f;

	private const float lipSyncLayerWeightCrossfadeTime = 0.1f;
	/// <summary>
	/// Fade-out rate per second. At 60 fps the weight drops by about 0.17 per frame and reaches 0
	/// after 6 frames.
	/// </summary>
	private const float lipSyncLayerWeightCrossfadeSpeed = 10.0f;
	
	private float currentVolume;

	public void SetFaceVolume(float volume)
	{
		currentVolume = volume;
	}

	//************************
	private void LateUpdateLipSync()
	{
		if( lipSyncLayerWeight <= 0.0f )
		{
			if( currentAudioSource != null && currentAudioSource.isPlaying )
			{
				lipSyncLayerWeight = 1.0f;
			}
			else
			{
				return;
			}
		}		
		
		float volume;
		float frqMax;
		float audio;
		
		// While the layer fades, a zeroed spectrum goes into the average, so the mouth value sinks
		// toward 0 along with the layer weight.
		if( currentAudioSource == null || currentAudioSource.isPlaying == false )
		{
			lipSyncLayerWeight -= lipSyncLayerWeightCrossfadeSpeed * Time.deltaTime;
			lipSyncLayerWeight = Mathf.Clamp01(lipSyncLayerWeight);
			
			if( lipSyncLayerWeight <= 0.0f ) return;
			
			for(int i=0; i<spectrumSamples; i++) 
			{
				spectrumData[i] = 0.0f;
			}
		}
		else
		{
			currentAudioSource.GetSpectrumData(spectrumData,0,spectrumWindow);
		}
		
		volume = GetFaceVolume();
		
		// The int sample rate is halved with integer division, so 48000 gives 24000.
		frqMax = AudioSettings.outputSampleRate/2;
		
		// Example: a band average of 0.02 times volume 10 gives 0.2, which becomes a weight of 20
		// after clamping and scaling.
		audio = TimeMovingAverage(BandVol(frqLow,frqHigh,spectrumData, AudioWeightsCount, frqMax)) * volume;
		
		audio = Mathf.Clamp01(audio) * 100.0f;
		
		if( weightIndex[3] >= 0 )
		{
			if( lipSyncLayerWeight < 1.0f )
			{
				float blend0 = skinnedMeshRenderer.GetBlendShapeWeight(weightIndex[3]);
				SetBlendshape(weightIndex[3], Mathf.Lerp( blend0, audio, lipSyncLayerWeight ));
			}
			else
			{
				SetBlendshape(weightIndex[3], audio);
			}
		}
	}
	
	
	
	void SetBlendshape(int index, float value)
	{
        skinnedMeshRenderer.SetBlendShapeWeight(index, value);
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
