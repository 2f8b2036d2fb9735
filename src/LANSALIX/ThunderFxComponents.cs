/*
 * Scene-side target for ThunderFx. On Awake it registers itself as the static Instance and saves
 * the sun's color and intensity and four skybox cloud colors as defaults. AnimSun and AnimSkybox
 * blend from those saved defaults toward the given values by a 0 to 1 factor. ResetToDefault
 * writes the saved values back. Both skybox writes then call UpdateMaterial.
 */
using UnityEngine;
using static UnityEngine.UI.GridLayoutGroup;
using Skybox;

namespace LANSALIX
{
public class ThunderFxComponents: MonoBehaviour
{
    /// <summary>
    /// Set in Awake; a later Awake of another instance replaces it.
    /// </summary>
    public static ThunderFxComponents Instance;
    
    public Light sun;
	public UiSkybox skybox;

	private Color sun_color;
	private float sun_intensity;

	private Color CloudsPerspectiveColorLight;
	private Color CloudsPerspectiveColorDark;
	private Color CloudsPerspective2ColorLight;
	private Color CloudsPerspective2ColorDark;

    private void Awake()
    {
        Instance = this;

		// Defaults are read once here, so later changes to the sun or skybox by other code are not
		// part of the baseline.
		LoadDefaults();
    }

	private void LoadDefaults()
	{
		if(sun)
		{
			sun_color = sun.color;
			sun_intensity = sun.intensity;
		}

		if(skybox)
		{
			CloudsPerspectiveColorLight = skybox.CloudsPerspectiveColorLight;
			CloudsPerspectiveColorDark = skybox.CloudsPerspectiveColorDark;
			CloudsPerspective2ColorLight = skybox.CloudsPerspective2ColorLight;
			CloudsPerspective2ColorDark = skybox.CloudsPerspective2ColorDark;
		}
	}

	public void ResetToDefault()
	{
		if(sun)
		{
			sun.color = sun_color;
			sun.intensity = sun_intensity;
		}

		if(skybox)
		{
			skybox.CloudsPerspectiveColorLight = CloudsPerspectiveColorLight;
			skybox.CloudsPerspectiveColorDark = CloudsPerspectiveColorDark;
			skybox.CloudsPerspective2ColorLight = CloudsPerspective2ColorLight;
			skybox.CloudsPerspective2ColorDark = CloudsPerspective2ColorDark;

			skybox.UpdateMaterial();
		}
	}

    public void AnimSun(Color sun_color, float sun_intensity, float lerp)
    {
		if (sun == null)
			return;

		// Lerp clamps the factor to 0 to 1. With a default intensity of 1, a target of 3 and a
		// factor of 0.5, the intensity becomes 2. Starting from the saved default each call keeps
		// repeated calls from drifting.
		sun.color = Color.Lerp(this.sun_color, sun_color, lerp);
		sun.intensity = Mathf.Lerp(this.sun_intensity, sun_intensity, lerp);
    }

	public void AnimSkybox(Color CloudsPerspectiveColorLight, Color CloudsPerspectiveColorDark, Color CloudsPerspective2ColorLight, Color CloudsPerspective2ColorDark, float lerp)
	{
		if (skybox == null)
			return;

		// Each color blends from its saved default, so a factor of 0 exactly restores the original
		// sky.
		skybox.CloudsPerspectiveColorLight = Color.Lerp(this.CloudsPerspectiveColorLight, CloudsPerspectiveColorLight, lerp);
		skybox.CloudsPerspectiveColorDark = Color.Lerp(this.CloudsPerspectiveColorDark, CloudsPerspectiveColorDark, lerp);
		skybox.CloudsPerspective2ColorLight = Color.Lerp(this.CloudsPerspective2ColorLight, CloudsPerspective2ColorLight, lerp);
		skybox.CloudsPerspective2ColorDark = Color.Lerp(this.CloudsPerspective2ColorDark, CloudsPerspective2ColorDark, lerp);

		skybox.UpdateMaterial();
	}
}
}
