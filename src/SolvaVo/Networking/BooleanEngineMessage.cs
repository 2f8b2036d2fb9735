/*
 * Carries a single bool value as an engine message payload.
 */
namespace SolvaVo.Networking
{
    public class BooleanEngineMessage : EngineMessage
    {
        public bool value;

        public BooleanEngineMessage(bool value)
        {
            this.value = value;
        }
    }
}
