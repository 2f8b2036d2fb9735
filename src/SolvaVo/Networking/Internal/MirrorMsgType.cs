/*
 * Defines named short integer codes for network events and errors as compile-time constants
 * grouped in one class, so code can refer to each event by name instead of by its number.
 */
namespace SolvaVo.Networking.Internal
{
    /// <summary>
    /// Only holds constants; the values are not sequential (4, 5 and 17 to 22 are unassigned), so
    /// code must not loop over a range or index an array by these values without handling the gaps.
    /// </summary>
    public class MirrorMsgType
    {
        public const short NetworkServerAlreadyActiveError = 1;			
        public const short NetworkServerConfigureError = 2;			
        public const short NetworkServerListenError = 3;		
        /// <summary>
        /// Declared out of numeric order: its value 10 sits between ClientDisconnected (9) and
        /// NetworkClientShutdown (11).
        /// </summary>
        public const short NetworkServerShutdown = 10;
        public const short ServerConnected = 6;
        public const short ServerDisconnected = 7;
        public const short ClientConnected = 8;
        public const short ClientDisconnected = 9;
        public const short NetworkClientShutdown = 11;
        public const short ServerPlayerAdded = 12;
        public const short ServerPlayerRemoved = 13;
        public const short ClientNotReady = 14;
        public const short ClientError = 15;
        public const short ClientScene = 16;
        /// <summary>
        /// Jumps from 16 to 23.
        /// </summary>
        public const short ClientReady = 23;
        public const short ServerReadyToBeginMessage = 24;
        public const short NetworkServerListenStart = 25;
        public const short SceneLoadingStart = 26;
        public const short SceneLoadingEnd = 27;
        public const short NetworkClientAlreadyActiveError = 28;
        public const short ClientSceneInfo = 29;
        public const short ClientSceneInfoError = 30;
        public const short ServerSpawnClient = 31;
        public const short ClientSpawnClient = 32;
        public const short ClientSpawnClientError = 33;
        public const short NetworkServerAlreadyNotActiveError = 34;
        public const short NetworkClientConfigureError = 35;
        /// <summary>
        /// Larger than every other constant in this class.
        /// </summary>
        public const short Highest = 100;
    }
}
