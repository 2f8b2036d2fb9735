/*
 * Carries a single int value as an engine message payload.
 */
namespace SolvaVo.Networking
{
    public class IntegerEngineMessage : EngineMessage
    {
        public int value;

        public IntegerEngineMessage(int value)
        {
            this.value = value;
        }
    }
}
