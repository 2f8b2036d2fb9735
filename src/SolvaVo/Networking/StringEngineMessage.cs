/*
 * Carries a single string value; JsonStringEngineMessage builds on this class.
 */
namespace SolvaVo.Networking
{
    public class StringEngineMessage : EngineMessage
    {
        public string value;

        public StringEngineMessage(string value)
        {
            this.value = value;
        }
    }
}
