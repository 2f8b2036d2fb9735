/*
 * Defines three editor-created asset types that describe particle effects as data.
 * FXManagerParticle holds one effect: its prefab, its pool size and its behaviour flags.
 * FxManagerParticleBlood groups several such effects under a name. FxManagerParticleLayer maps a
 * fixed set of movement and attack events to LayerParticle entries, each pairing an effect with a
 * minimum repeat interval, and GetOfId looks them up by integer id. The classes hold no runtime
 * state and do no work beyond that lookup and GetPrefab.
 */
using System;
using UnityEngine;

/// <summary>
/// PreferBinarySerialization makes the editor store these assets in binary form, and
/// CreateAssetMenu adds the menu entry used to create them.
/// </summary>
[PreferBinarySerialization, CreateAssetMenu(menuName = "Gameplay/FX/Particle Instance")]
public class FXManagerParticle : ScriptableObject
{
    public GameObject Prefab;
    public GameObject PrefabMobile;
    [Tooltip("Jeśli wszystkie particle są juz uzywane, to czy ma zezwolić na wymuszone zabranie particla który jest w trakcie odtwarzania, zresetowanie i użycie gdzieś indziej. Po wyłączeniu, gdy zabraknie particli to przestaną się odtwarzać nowe, do czasu, aż stare się skończą.")]
    public bool AllowForcedUse;
    [Tooltip("Jesli particle jest typu world, to zostanie odpalony w 1 klatce, a potem moze byc wykorzystany ponownie. Pozwala to mocno zredukowac bufor particli do mniejszej ilości i odpalać 1 ok. 60 razy na sekunde.")]
    public bool IsWorld;
    /// <summary>
    /// HideInInspector only hides the field. It and the two PlayWithSfx fields are still serialized
    /// with the asset and can be set from code.
    /// </summary>
    [HideInInspector]
    public bool BlockWorldAgainUse;
    [Tooltip("Czy particle może mieć rotacje pivotu z którego został uruchomiony. Jeśli nie, to na particle działac będzie skala.")]
    public bool AllowRotation;
    [Tooltip("Jeśli particle jest podpinany do pivotu, to ten parametr pozwala lub nie pozwala na aktualizacje rotacji zgodnie z pivotem.")]
    public bool AllowParentRotation;
    [Tooltip("Czy particle powinien poruszać się z pivotem. Przed odpaleniem jest parentowany do pivotu.")]
    public bool MoveWithPivot;
    [Tooltip("Czy particle powinien zmieniać promień ringu, wraz z postacią.")]
    public bool IsRing;
    [Tooltip("Efekt nie zostanie odpalony, jeśli w opcjach wyłączymy krew")]
    public bool isGore;
    [HideInInspector]
    public SFXManager.SfxFxType PlayWithSfx_Type;
    [HideInInspector]
    public int PlayWithSfx_Id;
    /// <summary>
    /// Returns Prefab only; PrefabMobile is not consulted here.
    /// </summary>
    public GameObject GetPrefab()
    {
        return Prefab;
    }

    public string AssetPath = "//";
    /// <summary>
    /// Defaults to 1, matching the minimum given in the tooltip.
    /// </summary>
    [Tooltip("Ilość duplikatów w buforze. Im więcej, tym więcej ramu. Mniejsza ilośc może prowadzić do braku dostępnych particli. (Min 1)")]
    public int GenerateCount = 1;
}

[CreateAssetMenu(menuName = "Gameplay/FX/Particls Blood group")]
public class FxManagerParticleBlood : ScriptableObject
{
    public string Name;
    public FXManagerParticle[] Bloods;
}

[CreateAssetMenu(menuName = "Gameplay/FX/Particls ground layer")]
public class FxManagerParticleLayer : ScriptableObject
{
    /// <summary>
    /// Serializable lets Unity store these nested entries inline in the asset and show them in the
    /// inspector.
    /// </summary>
    [Serializable]
    public class LayerParticle
    {
        public FXManagerParticle Particle;
        [Tooltip("Odstęp w którym nie pozwala postaci odpalić tego particla ponownie. Potrzebne to jest, aby likwidować powtórzenia spowodowane blendingiem animacji i ich eventów")]
        public float TimeStep = 0.02f;
    }
    public LayerParticle FootstepSmall;
    public LayerParticle FootstepBig;
    public LayerParticle Jump;
    public LayerParticle JumpBig;
    public LayerParticle Land;
    public LayerParticle LandBig;
    public LayerParticle Dash;
    public LayerParticle Attack01;
    public LayerParticle Attack02;
    public LayerParticle Attack03;
    public LayerParticle Attack04;
    public LayerParticle Attack05;
    public LayerParticle Attack06;
    public LayerParticle Attack07;
    public LayerParticle Attack08;
    public LayerParticle Attack09;
    public LayerParticle Attack10;
    public LayerParticle KnockdownLandSmall;
    public LayerParticle KnockdownLandBig;
    public LayerParticle Extra01;
    public LayerParticle Extra02;
    public LayerParticle Extra03;
    public LayerParticle Extra04;
    public LayerParticle Extra05;
    public LayerParticle Extra06;
    public LayerParticle Extra07;
    public LayerParticle Extra08;
    public LayerParticle Extra09;
    public LayerParticle Extra10;


    /// <summary>
    /// Maps ids 0 to 28 onto the slots in declaration order, from FootstepSmall through Extra10.
    /// Any other id, including a negative one, returns null. The ids equal the PlayFX.FxEventTypes
    /// values minus one, because that enum starts with None: Dash is 7 there and 6 here.
    /// </summary>
    public LayerParticle GetOfId(int id)
    {
        switch (id)
        {
            case 0: return FootstepSmall;
            case 1: return FootstepBig;
            case 2: return Jump;
            case 3: return JumpBig;
            case 4: return Land;
            case 5: return LandBig;
            case 6: return Dash;
            case 7: return  Attack01;
            case 8: return  Attack02;
            case 9: return  Attack03;
            case 10: return Attack04;
            case 11: return Attack05;
            case 12: return Attack06;
            case 13: return Attack07;
            case 14: return Attack08;
            case 15: return Attack09;
            case 16: return Attack10;
            case 17: return KnockdownLandSmall;
            case 18: return KnockdownLandBig;
            case 19: return Extra01;
            case 20: return Extra02;
            case 21: return Extra03;
            case 22: return Extra04;
            case 23: return Extra05;
            case 24: return Extra06;
            case 25: return Extra07;
            case 26: return Extra08;
            case 27: return Extra09;
            case 28: return Extra10;
        }

        return null;
    }
}
