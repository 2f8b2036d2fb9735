// Stand-in for Mirror's NetworkWriter and NetworkReader (not the library): a little-endian byte buffer and its reader.
using System;
using System.Text;

namespace Mirror
{
    public class NetworkWriter
    {
        byte[] buffer = new byte[1500];
        int length;
        int position;

        public int Length { get { return length; } }

        public int Position
        {
            get { return position; }
            set { EnsureCapacity(value); position = value; length = Math.Max(length, value); }
        }

        public void SetLength(int value)
        {
            EnsureCapacity(value);
            length = value;
            position = Math.Min(position, value);
        }

        public void Reset()
        {
            length = 0;
            position = 0;
        }

        void EnsureCapacity(int value)
        {
            if (buffer.Length < value)
            {
                Array.Resize(ref buffer, Math.Max(value, buffer.Length * 2));
            }
        }

        public byte[] ToArray()
        {
            byte[] data = new byte[length];
            Array.Copy(buffer, data, length);
            return data;
        }

        public ArraySegment<byte> ToArraySegment()
        {
            return new ArraySegment<byte>(buffer, 0, length);
        }

        public void WriteByte(byte value)
        {
            EnsureCapacity(position + 1);
            buffer[position++] = value;
            length = Math.Max(length, position);
        }

        public void WriteBytes(byte[] data, int offset, int count)
        {
            EnsureCapacity(position + count);
            Array.Copy(data, offset, buffer, position, count);
            position += count;
            length = Math.Max(length, position);
        }

        internal void WriteLittleEndian(ulong value, int size)
        {
            for (int i = 0; i < size; i++)
            {
                WriteByte((byte)(value >> (8 * i)));
            }
        }

        public void WriteBoolean(bool value) { WriteByte((byte)(value ? 1 : 0)); }
        public void WriteInt16(short value) { WriteLittleEndian((ushort)value, 2); }
        public void WriteUInt16(ushort value) { WriteLittleEndian(value, 2); }
        public void WriteInt32(int value) { WriteLittleEndian((uint)value, 4); }
        public void WriteUInt32(uint value) { WriteLittleEndian(value, 4); }
        public void WriteInt64(long value) { WriteLittleEndian((ulong)value, 8); }
        public void WriteUInt64(ulong value) { WriteLittleEndian(value, 8); }
        public void WriteSingle(float value) { WriteUInt32(BitConverter.SingleToUInt32Bits(value)); }
        public void WriteDouble(double value) { WriteUInt64(BitConverter.DoubleToUInt64Bits(value)); }

        public void Write<T>(T value)
        {
            Serializers.Writer(typeof(T))(this, value);
        }
    }

    public class NetworkReader
    {
        readonly ArraySegment<byte> buffer;

        public int Position;
        public int Length { get { return buffer.Count; } }
        public int Remaining { get { return Length - Position; } }

        public NetworkReader(byte[] bytes) : this(new ArraySegment<byte>(bytes)) { }
        public NetworkReader(ArraySegment<byte> segment) { buffer = segment; }

        public byte ReadByte()
        {
            if (Position >= buffer.Count)
            {
                throw new System.IO.EndOfStreamException("NetworkReader: nothing left to read at " + Position);
            }
            return buffer.Array[buffer.Offset + Position++];
        }

        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            if (count < 0 || Position + count > buffer.Count)
            {
                throw new System.IO.EndOfStreamException("NetworkReader: " + count + " bytes asked, " + Remaining + " left");
            }
            ArraySegment<byte> result = new ArraySegment<byte>(buffer.Array, buffer.Offset + Position, count);
            Position += count;
            return result;
        }

        internal ulong ReadLittleEndian(int size)
        {
            ulong value = 0;
            for (int i = 0; i < size; i++)
            {
                value |= (ulong)ReadByte() << (8 * i);
            }
            return value;
        }

        public bool ReadBoolean() { return ReadByte() != 0; }
        public short ReadInt16() { return (short)ReadLittleEndian(2); }
        public ushort ReadUInt16() { return (ushort)ReadLittleEndian(2); }
        public int ReadInt32() { return (int)ReadLittleEndian(4); }
        public uint ReadUInt32() { return (uint)ReadLittleEndian(4); }
        public long ReadInt64() { return (long)ReadLittleEndian(8); }
        public ulong ReadUInt64() { return ReadLittleEndian(8); }
        public float ReadSingle() { return BitConverter.UInt32BitsToSingle(ReadUInt32()); }
        public double ReadDouble() { return BitConverter.UInt64BitsToDouble(ReadUInt64()); }

        public T Read<T>()
        {
            return (T)Serializers.Reader(typeof(T))(this);
        }
    }

    public static class NetworkWriterExtensions
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);


        // null is 0, otherwise the byte count + 1
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null)
            {
                writer.WriteUInt16(0);
                return;
            }
            byte[] bytes = encoding.GetBytes(value);
            writer.WriteUInt16(checked((ushort)(bytes.Length + 1)));
            writer.WriteBytes(bytes, 0, bytes.Length);
        }

        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] data)
        {
            if (data == null)
            {
                writer.WriteUInt32(0);
                return;
            }
            writer.WriteBytesAndSizeSegment(new ArraySegment<byte>(data));
        }

        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> segment)
        {
            writer.WriteUInt32(checked((uint)segment.Count + 1));
            writer.WriteBytes(segment.Array ?? new byte[0], segment.Offset, segment.Count);
        }

        public static void WriteGuid(this NetworkWriter writer, Guid value)
        {
            byte[] data = value.ToByteArray();
            writer.WriteBytes(data, 0, data.Length);
        }

        public static void WriteVector2(this NetworkWriter writer, UnityEngine.Vector2 value)
        {
            writer.WriteSingle(value.x);
            writer.WriteSingle(value.y);
        }

        public static void WriteVector3(this NetworkWriter writer, UnityEngine.Vector3 value)
        {
            writer.WriteSingle(value.x);
            writer.WriteSingle(value.y);
            writer.WriteSingle(value.z);
        }

        public static void WriteVector4(this NetworkWriter writer, UnityEngine.Vector4 value)
        {
            writer.WriteSingle(value.x);
            writer.WriteSingle(value.y);
            writer.WriteSingle(value.z);
            writer.WriteSingle(value.w);
        }

        public static void WriteQuaternion(this NetworkWriter writer, UnityEngine.Quaternion value)
        {
            writer.WriteSingle(value.x);
            writer.WriteSingle(value.y);
            writer.WriteSingle(value.z);
            writer.WriteSingle(value.w);
        }

        public static void WriteColor(this NetworkWriter writer, UnityEngine.Color value)
        {
            writer.WriteSingle(value.r);
            writer.WriteSingle(value.g);
            writer.WriteSingle(value.b);
            writer.WriteSingle(value.a);
        }

        public static void WriteColor32(this NetworkWriter writer, UnityEngine.Color32 value)
        {
            writer.WriteByte(value.r);
            writer.WriteByte(value.g);
            writer.WriteByte(value.b);
            writer.WriteByte(value.a);
        }

        // objects travel as their netId; 0 is null or not spawned
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value)
        {
            writer.WriteUInt32(value != null ? value.netId : 0);
        }

        public static void WriteGameObject(this NetworkWriter writer, UnityEngine.GameObject value)
        {
            writer.WriteNetworkIdentity(value != null ? value.GetComponent<NetworkIdentity>() : null);
        }
    }

    public static class NetworkReaderExtensions
    {
        static readonly UTF8Encoding encoding = new UTF8Encoding(false, true);


        public static string ReadString(this NetworkReader reader)
        {
            ushort size = reader.ReadUInt16();
            if (size == 0)
            {
                return null;
            }
            ArraySegment<byte> data = reader.ReadBytesSegment(size - 1);
            return encoding.GetString(data.Array, data.Offset, data.Count);
        }

        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint size = reader.ReadUInt32();
            return size == 0 ? default(ArraySegment<byte>) : reader.ReadBytesSegment(checked((int)(size - 1)));
        }

        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            uint size = reader.ReadUInt32();
            return size == 0 ? null : reader.ReadBytesSegment(checked((int)(size - 1))).ToArray();
        }

        public static Guid ReadGuid(this NetworkReader reader)
        {
            return new Guid(reader.ReadBytesSegment(16).ToArray());
        }

        public static UnityEngine.Vector2 ReadVector2(this NetworkReader reader)
        {
            return new UnityEngine.Vector2(reader.ReadSingle(), reader.ReadSingle());
        }

        public static UnityEngine.Vector3 ReadVector3(this NetworkReader reader)
        {
            return new UnityEngine.Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public static UnityEngine.Vector4 ReadVector4(this NetworkReader reader)
        {
            return new UnityEngine.Vector4(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public static UnityEngine.Quaternion ReadQuaternion(this NetworkReader reader)
        {
            return new UnityEngine.Quaternion(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public static UnityEngine.Color ReadColor(this NetworkReader reader)
        {
            return new UnityEngine.Color(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        }

        public static UnityEngine.Color32 ReadColor32(this NetworkReader reader)
        {
            return new UnityEngine.Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        }

        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt32();
            NetworkIdentity identity;
            return netId != 0 && NetworkIdentity.spawned.TryGetValue(netId, out identity) ? identity : null;
        }

        public static UnityEngine.GameObject ReadGameObject(this NetworkReader reader)
        {
            NetworkIdentity identity = reader.ReadNetworkIdentity();
            return identity != null ? identity.gameObject : null;
        }
    }
}
