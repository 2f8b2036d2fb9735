/*
 * At start, fills the two cloud texture slots of the first shared material, but only where a slot
 * is empty and a replacement texture is assigned.
 */
using UnityEngine;

public class DebugSkybox : MonoBehaviour
{
	public MeshRenderer rend;
	public Texture CloudTexture1;
	public Texture CloudTexture2;
	public string AddressablePath;

	private void Start()
	{
		var currentCloudTexture 	= rend.sharedMaterials[0].GetTexture("_CloudsPersTex");
		var currentCloudTexture2 	= rend.sharedMaterials[0].GetTexture("_CloudsPers2Tex");
		
		if (currentCloudTexture == null && CloudTexture1 != null)
		{
			// Writing the shared material changes it for every renderer that uses it.
			rend.sharedMaterials[0].SetTexture("_CloudsPersTex", CloudTexture1);
		}
		if (currentCloudTexture2 == null && CloudTexture2 != null)
		{
			rend.sharedMaterials[0].SetTexture("_CloudsPers2Tex", CloudTexture2);
		}
	}
}
