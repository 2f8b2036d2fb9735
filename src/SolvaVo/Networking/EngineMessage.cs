/*
 * Abstract base carrying a message type code. Two constants reuse codes from
 * Internal.MirrorMsgType.
 */
namespace SolvaVo.Networking
{
    public abstract class EngineMessage
    {
        public short msgType;
        public const short ClientDisconnectType = Internal.MirrorMsgType.ClientDisconnected;
        public const short ClientErrorType = Internal.MirrorMsgType.ClientError;
    }
}
