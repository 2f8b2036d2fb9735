/*
 * These are Mirror extension methods that hook GameSynchronizationMessage into NetworkWriter and
 * NetworkReader. Writing calls Serialize, and the reader overload builds an empty message and
 * fills it through Deserialize.
 */
using SolvaVo.FreeBlades;

namespace Mirror
{
    public static class GameSynchronizationMessageWriter
    {
        public static void WriteGameSynchronizationMessage(this NetworkWriter writer, GameSynchronizationMessage message)
        {
            message.Serialize(writer);
        }

        public static GameSynchronizationMessage WriteGameSynchronizationMessage(this NetworkReader reader)
        {
            GameSynchronizationMessage msg = new GameSynchronizationMessage();

            msg.Deserialize(reader);

            return msg;
        }
    }
}
