/*
 * Carries a ulong keyId as an engine message payload.
 */
namespace SolvaVo.Networking
{
    public class UnregisterClientEngineMessage : EngineMessage
    {
        public ulong keyId;

        public UnregisterClientEngineMessage(ulong keyId)
        {
            this.keyId = keyId;
        }
    }
}
