// Stand-in for two asset-store components (not the assets): HxVolumetricLight and UIParticleSystem, with nothing rendered.
using UnityEngine;

public class HxVolumetricLight : MonoBehaviour
{
    public void ForceUpdate()
    {
    }
}

public class UIParticleSystem : MonoBehaviour
{
}
