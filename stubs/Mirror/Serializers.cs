// Stand-in for the readers and writers Mirror's weaver generates (not the library): a registry by type, found at run time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Mirror
{
    public interface NetworkMessage { }

    static class Serializers
    {
        static readonly Dictionary<Type, Action<NetworkWriter, object>> writers = new Dictionary<Type, Action<NetworkWriter, object>>
        {
            { typeof(byte), (w, v) => w.WriteByte((byte)v) },
            { typeof(bool), (w, v) => w.WriteBoolean((bool)v) },
            { typeof(short), (w, v) => w.WriteInt16((short)v) },
            { typeof(ushort), (w, v) => w.WriteUInt16((ushort)v) },
            { typeof(int), (w, v) => w.WriteInt32((int)v) },
            { typeof(uint), (w, v) => w.WriteUInt32((uint)v) },
            { typeof(long), (w, v) => w.WriteInt64((long)v) },
            { typeof(ulong), (w, v) => w.WriteUInt64((ulong)v) },
            { typeof(float), (w, v) => w.WriteSingle((float)v) },
            { typeof(double), (w, v) => w.WriteDouble((double)v) },
            { typeof(string), (w, v) => w.WriteString((string)v) },
            { typeof(byte[]), (w, v) => w.WriteBytesAndSize((byte[])v) },
            { typeof(ArraySegment<byte>), (w, v) => w.WriteBytesAndSizeSegment((ArraySegment<byte>)v) },
            { typeof(Guid), (w, v) => w.WriteGuid((Guid)v) },
            { typeof(UnityEngine.Vector2), (w, v) => w.WriteVector2((UnityEngine.Vector2)v) },
            { typeof(UnityEngine.Vector3), (w, v) => w.WriteVector3((UnityEngine.Vector3)v) },
            { typeof(UnityEngine.Vector4), (w, v) => w.WriteVector4((UnityEngine.Vector4)v) },
            { typeof(UnityEngine.Quaternion), (w, v) => w.WriteQuaternion((UnityEngine.Quaternion)v) },
            { typeof(UnityEngine.Color), (w, v) => w.WriteColor((UnityEngine.Color)v) },
            { typeof(UnityEngine.Color32), (w, v) => w.WriteColor32((UnityEngine.Color32)v) },
            { typeof(NetworkIdentity), (w, v) => w.WriteNetworkIdentity((NetworkIdentity)v) },
            { typeof(UnityEngine.GameObject), (w, v) => w.WriteGameObject((UnityEngine.GameObject)v) },
        };

        static readonly Dictionary<Type, Func<NetworkReader, object>> readers = new Dictionary<Type, Func<NetworkReader, object>>
        {
            { typeof(byte), r => r.ReadByte() },
            { typeof(bool), r => r.ReadBoolean() },
            { typeof(short), r => r.ReadInt16() },
            { typeof(ushort), r => r.ReadUInt16() },
            { typeof(int), r => r.ReadInt32() },
            { typeof(uint), r => r.ReadUInt32() },
            { typeof(long), r => r.ReadInt64() },
            { typeof(ulong), r => r.ReadUInt64() },
            { typeof(float), r => r.ReadSingle() },
            { typeof(double), r => r.ReadDouble() },
            { typeof(string), r => r.ReadString() },
            { typeof(byte[]), r => r.ReadBytesAndSize() },
            { typeof(ArraySegment<byte>), r => r.ReadBytesAndSizeSegment() },
            { typeof(Guid), r => r.ReadGuid() },
            { typeof(UnityEngine.Vector2), r => r.ReadVector2() },
            { typeof(UnityEngine.Vector3), r => r.ReadVector3() },
            { typeof(UnityEngine.Vector4), r => r.ReadVector4() },
            { typeof(UnityEngine.Quaternion), r => r.ReadQuaternion() },
            { typeof(UnityEngine.Color), r => r.ReadColor() },
            { typeof(UnityEngine.Color32), r => r.ReadColor32() },
            { typeof(NetworkIdentity), r => r.ReadNetworkIdentity() },
            { typeof(UnityEngine.GameObject), r => r.ReadGameObject() },
        };

        // Order: built-ins, enums, a static extension method of any loaded assembly, then the public fields in order.
        public static Action<NetworkWriter, object> Writer(Type type)
        {
            lock (writers)
            {
                if (!writers.TryGetValue(type, out Action<NetworkWriter, object> writer))
                {
                    MethodInfo method = type.IsEnum ? null : FindExtension(m => m.ReturnType == typeof(void) && m.GetParameters().Length == 2
                        && m.GetParameters()[0].ParameterType == typeof(NetworkWriter) && m.GetParameters()[1].ParameterType == type);
                    if (type.IsEnum)
                    {
                        Type underlying = Enum.GetUnderlyingType(type);
                        Action<NetworkWriter, object> inner = Writer(underlying);
                        writer = (w, v) => inner(w, Convert.ChangeType(v, underlying));
                    }
                    else if (method != null)
                    {
                        writer = (w, v) => method.Invoke(null, new object[] { w, v });
                    }
                    else
                    {
                        FieldInfo[] fields = Fields(type);
                        // Mirror's weaver-generated writer for a class first writes a bool saying
                        // whether the value is null, and its reader returns null when that bool is
                        // false; this fallback writes only the public fields, for classes and
                        // structs alike.
                        writer = (w, v) =>
                        {
                            foreach (FieldInfo field in fields)
                            {
                                Writer(field.FieldType)(w, field.GetValue(v));
                            }
                        };
                    }
                    writers[type] = writer;
                }
                return writer;
            }
        }

        public static Func<NetworkReader, object> Reader(Type type)
        {
            lock (readers)
            {
                if (!readers.TryGetValue(type, out Func<NetworkReader, object> reader))
                {
                    MethodInfo method = type.IsEnum ? null : FindExtension(m => m.ReturnType == type && m.GetParameters().Length == 1
                        && m.GetParameters()[0].ParameterType == typeof(NetworkReader));
                    if (type.IsEnum)
                    {
                        Func<NetworkReader, object> inner = Reader(Enum.GetUnderlyingType(type));
                        reader = r => Enum.ToObject(type, inner(r));
                    }
                    else if (method != null)
                    {
                        reader = r => method.Invoke(null, new object[] { r });
                    }
                    else
                    {
                        FieldInfo[] fields = Fields(type);
                        reader = r =>
                        {
                            // The instance is created with no null flag read first, unlike
                            // Mirror's generated reader for a class, so this pair only matches
                            // itself.
                            object value = Activator.CreateInstance(type);
                            foreach (FieldInfo field in fields)
                            {
                                field.SetValue(value, Reader(field.FieldType)(r));
                            }
                            return value;
                        };
                    }
                    readers[type] = reader;
                }
                return reader;
            }
        }

        static FieldInfo[] Fields(Type type)
        {
            return type.GetFields(BindingFlags.Public | BindingFlags.Instance).OrderBy(f => f.MetadataToken).ToArray();
        }

        static MethodInfo FindExtension(Func<MethodInfo, bool> match)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || assembly.FullName.StartsWith("System") || assembly.FullName.StartsWith("Microsoft"))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (Type type in types)
                {
                    if (!type.IsAbstract || !type.IsSealed || type.IsGenericType)
                    {
                        continue;
                    }
                    foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Static))
                    {
                        if (method.IsDefined(typeof(ExtensionAttribute), false) && !method.IsGenericMethod && match(method))
                        {
                            return method;
                        }
                    }
                }
            }
            return null;
        }

        // a hash that is the same in every process (string.GetHashCode is not)
        public static int StableHash(string text)
        {
            unchecked
            {
                int hash = 23;
                foreach (char c in text)
                {
                    hash = hash * 31 + c;
                }
                return hash;
            }
        }

        public static ushort MessageId(Type type)
        {
            return (ushort)StableHash(type.FullName);
        }

        public static void Pack<T>(T message, NetworkWriter writer)
        {
            writer.WriteUInt16(MessageId(typeof(T)));
            writer.Write(message);
        }
    }

    public sealed class PooledNetworkWriter : NetworkWriter, IDisposable
    {
        public void Dispose()
        {
            NetworkWriterPool.Recycle(this);
        }
    }

    public static class NetworkWriterPool
    {
        static readonly Stack<PooledNetworkWriter> pool = new Stack<PooledNetworkWriter>();

        public static PooledNetworkWriter GetWriter()
        {
            lock (pool)
            {
                PooledNetworkWriter writer = pool.Count > 0 ? pool.Pop() : new PooledNetworkWriter();
                writer.Reset();
                return writer;
            }
        }

        public static void Recycle(PooledNetworkWriter writer)
        {
            lock (pool)
            {
                if (writer != null && !pool.Contains(writer))
                {
                    pool.Push(writer);
                }
            }
        }
    }
}
