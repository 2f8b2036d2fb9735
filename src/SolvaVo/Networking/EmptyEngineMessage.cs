/*
 * An engine message with no payload, for events that need only their type.
 */
namespace SolvaVo.Networking
{
    public class EmptyEngineMessage : EngineMessage
    {
        public EmptyEngineMessage()
        {
        }
    }
}
