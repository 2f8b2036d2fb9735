/*
 * A network message that pairs a one-byte id with a string payload. The constructor sets both.
 */
using System;

namespace Mirror
{
    public struct JsonMessage : NetworkMessage
    {
        public byte id;
        public String message;

        public JsonMessage(byte id, string message)
        {
            this.id = id;
            this.message = message;
        }
    }
}
