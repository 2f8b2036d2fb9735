/*
 * Carries a ulong keyId as an engine message payload.
 */
namespace SolvaVo.Networking
{
    public class UnregisterServerEngineMessage : EngineMessage
    {
        public ulong keyId;

        public UnregisterServerEngineMessage(ulong keyId)
        {
            this.keyId = keyId;
        }
    }
}
