/*
 * Exposes NetworkChild's static writer and readers for GameObject, Transform, component and
 * hitbox-owner references as extension methods on Mirror's NetworkWriter and NetworkReader. Each
 * passes its argument straight through.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.Networking
{
    /// <summary>
    /// NetworkChild's reference writers and readers in the extension form that the message code
    /// calls on its writers and readers.
    /// </summary>
    public static class NetworkChildExtensions
    {
        public static void NetworkWrite(this NetworkWriter onSerializeWriter, GameObject value)
        {
            NetworkChild.NetworkWrite(onSerializeWriter, value);
        }

        /// <summary>
        /// As with any Mirror reader, reads must come in the same order and of the same kinds as
        /// the writes.
        /// </summary>
        public static GameObject NetworkReadGameObject(this NetworkReader onDeserializeReader)
        {
            return NetworkChild.NetworkReadGameObject(onDeserializeReader);
        }

        public static Transform NetworkReadTransform(this NetworkReader onDeserializeReader)
        {
            return NetworkChild.NetworkReadTransform(onDeserializeReader);
        }

        public static T NetworkReadComponent<T>(this NetworkReader onDeserializeReader) where T : Component
        {
            return NetworkChild.NetworkReadComponent<T>(onDeserializeReader);
        }

        public static SolvaVo.FreeBlades.IWeaponHitboxOwner NetworkReadIWeaponHitboxOwner(this NetworkReader onDeserializeReader)
        {
            return NetworkChild.NetworkReadIWeaponHitboxOwner(onDeserializeReader);
        }
    }
}
