/*
 * Helpers for a delta sync scheme in which a running counter gives each field a bit position.
 * Writers either set that bit in a 64-bit mask or write the value, but only when it is dirty.
 * Readers read a value when its bit is set or when the whole initial state is being read. Every
 * helper advances the counter by one whether or not it writes anything, so both sides must call
 * them in the same field order. Readers return whether the value differs from its copy taken
 * before reading.
 */
using System;
using Mirror;
using UnityEngine;

namespace SolvaVo.Networking {
    
	public class NetworkSerializableUtils 
    {
        public static void NetworkDirtyBits(bool isDirty, ref UInt64 dirtyBits, ref int counter)
        {
            if (isDirty)
            {
                // Example: a dirty field at counter 4 sets bit 16. Field positions must stay below
                // 64 to fit the mask.
                dirtyBits |= (1UL << counter);
            }
            // Counting even when clean keeps every later field at a fixed position.
            counter ++;
        }
        
        public static void NetworkSerializeFloat(NetworkWriter writer, ref int counter, bool isDirty, float value)
        {
            if (isDirty)
            {
                writer.WriteSingle(value);
            }
            counter ++;
        }

        public static bool NetworkDeserializeFloat(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref float value)
        {
            float backup = value;
            // A full initial state reads every field; otherwise only fields whose bit is set are
            // in the stream.
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value = reader.ReadSingle();
            }
            counter ++;
            
            // Comparing with the value held before reading means a value that is resent but equal
            // reports no change.
            return backup != value;
        }
        
        public static void NetworkSerializeByte(NetworkWriter writer, ref int counter, bool isDirty, Byte value)
        {
            if (isDirty)
            {
                writer.WriteByte(value);
            }
            counter ++;
        }

        public static bool NetworkDeserializeByte(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref Byte value)
        {
            Byte backup = value;
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value = reader.ReadByte();
            }
            counter ++;
            
            return backup != value;
        }
        
        public static void NetworkSerializeBoolean(NetworkWriter writer, ref int counter, bool isDirty, bool value)
        {
            if (isDirty)
            {
                writer.WriteBoolean(value);
            }
            counter ++;
        }
        
        public static bool NetworkDeserializeBoolean(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref bool value)
        {
            bool backup = value;
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value = reader.ReadBoolean();
            }
            counter ++;
            return backup != value;
        }
        
        public static void NetworkSerializeString(NetworkWriter writer, ref int counter, bool isDirty, string value)
        {
            if (isDirty)
            {
                writer.WriteString(value);
            }
            counter ++;
        }

        public static bool NetworkDeserializeString(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref string value)
        {
            string backup = value;
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value = reader.ReadString();
            }
            counter ++;
            return backup != value;
        }
        
        public static void NetworkSerializeUInt32(NetworkWriter writer, ref int counter, bool isDirty, UInt32 value)
        {
            if (isDirty)
            {
                writer.WriteUInt32(value);
            }
            counter ++;
        }

        public static bool NetworkDeserializeUInt32(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref UInt32 value)
        {
            UInt32 backup = value;
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value = reader.ReadUInt32();
            }
            counter ++;
            return backup != value;
        }
        
        public static void NetworkSerializeVector3(NetworkWriter writer, ref int counter, bool isDirty, Vector3 value)
        {
            if (isDirty)
            {
                writer.WriteSingle(value.x);
                writer.WriteSingle(value.y);
                writer.WriteSingle(value.z);
            }
            counter ++;
        }
        
        public static bool NetworkDeserializeVector3(NetworkReader reader, UInt64 dirtyBits, ref int counter, bool initialState, ref Vector3 value)
        {
            Vector3 backup = value;
            if (initialState || (dirtyBits & (1UL << counter)) != 0)
            {
                value.x = reader.ReadSingle();
                value.y = reader.ReadSingle();
                value.z = reader.ReadSingle();
            }
            counter ++;
            
            // Components are compared approximately, so tiny float differences are not reported as
            // a change.
            return !MassUtils.FastApproximately(backup.x, value.x) ||
                   !MassUtils.FastApproximately(backup.y, value.y) ||
                   !MassUtils.FastApproximately(backup.z, value.z);
        }
    }
}
