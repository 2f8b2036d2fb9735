/*
 * Wraps a GameSynchronizationMessage in a struct that Mirror can send as a network message.
 */
namespace Mirror
{
	public struct GameSynchronizationMessageData : NetworkMessage
	{
		public GameSynchronizationMessage message;
	}
}
