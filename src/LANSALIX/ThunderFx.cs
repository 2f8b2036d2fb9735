/*
 * Random lightning flashes that brighten the sun and recolor the skybox. A countdown starts a
 * flash, with a random curve and matching thunder sound, in one of three reusable slots. Each
 * frame, every active slot advances and the strongest curve value becomes the blend weight. That
 * weight is passed to ThunderFxComponents.Instance, which lerps the scene from its saved defaults
 * toward the colors set here. Disabling the component restores the defaults.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANSALIX
{
public class ThunderFx : MonoBehaviour
{
	public Vector2 randomTime;
	/// <summary>
	/// One curve per flash type; thunderSceneSfx is indexed by the same type, so it needs at least
	/// as many entries.
	/// </summary>
	public AnimationCurve[] lightingStrength;
	public string[] thunderSceneSfx;

	[Header("Sun")]
	public float sunStrength;
	[ColorUsage(false, true)]
	public Color sunColor;

	[Header("Skybox")]
	[ColorUsage(false, true)]
	public Color CloudsPerspectiveColorLight;
	[ColorUsage(false, true)]
	public Color CloudsPerspectiveColorDark;
	[ColorUsage(false, true)]
	public Color CloudsPerspective2ColorLight;
	[ColorUsage(false, true)]
	public Color CloudsPerspective2ColorDark;

	/// <summary>
	/// Seconds a flash stays active before its slot is freed.
	/// </summary>
	public float maxLength = 2f;

	private int lightingId = 0;

	public class Lighting
	{
		public float lerp;
		/// <summary>
		/// -1 marks a free slot; otherwise it indexes lightingStrength.
		/// </summary>
		public int lightingType = -1;
		public Lighting()
		{
			lightingType = -1;
		}
	}
	/// <summary>
	/// Three slots, so up to three flashes overlap; a new flash overwrites the slot after the last
	/// one used, in turn.
	/// </summary>
	private Lighting[] lightings = new Lighting[] {new Lighting(), new Lighting(), new Lighting() };

	private float nextLighting;

    private float lastValue = 0f;


    private void Start()
    {
        // A zero countdown starts the first flash on the first Update.
        nextLighting = 0;
    }

    private void Update()
    {
        if (nextLighting <= 0f)
		{
            lightings[lightingId].lerp = 0f;
            lightings[lightingId].lightingType = Random.Range(0, lightingStrength.Length);
			SceneFxManager.PlaySfx(thunderSceneSfx[lightings[lightingId].lightingType], transform);
            nextLighting = Random.Range(randomTime.x, randomTime.y);

            lightingId++;
            if (lightingId >= lightings.Length)
            {
                lightingId = 0;
            }
        }
        else
        {
            nextLighting -= Time.deltaTime;
        }

        float weight = 0f;
        for (int i = 0; i < lightings.Length; i++)
        {
            if (lightings[i].lightingType >= 0)
            {
                lightings[i].lerp += Time.deltaTime;
                if (lightings[i].lerp > maxLength)
                {
                    lightings[i].lightingType = -1;
                }
                else
                {
                    // Overlapping flashes take the maximum, not the sum. For example, 0.4 and 0.7
                    // give 0.7.
                    weight = Mathf.Max(weight, lightingStrength[lightings[i].lightingType].Evaluate(lightings[i].lerp));
                }
            }
        }

        Evaluate(weight);
    }

    private void Evaluate(float value)
    {
        // Skips pushing colors when the weight has not changed, such as frames with no active
        // flash after the first.
        if (value == lastValue)
        {
            return;
        }

        ThunderFxComponents.Instance?.AnimSun(sunColor, sunStrength, value);
        ThunderFxComponents.Instance?.AnimSkybox(CloudsPerspectiveColorLight, CloudsPerspectiveColorDark, CloudsPerspective2ColorLight, CloudsPerspective2ColorDark, value);

        lastValue = value;
    }

	private void OnDisable()
	{
		ThunderFxComponents.Instance?.ResetToDefault();
	}
}
}
