// Stand-in for Mirror's synchronized collections (each change raises Callback at once, as on a host) and for
// NetworkWriter/NetworkReader over a real byte buffer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public abstract class SyncObject
    {
    }

    public class SyncList<T> : SyncObject, IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_CLEAR,
            OP_INSERT,
            OP_REMOVEAT,
            OP_SET,
        }

        public delegate void SyncListChanged(Operation op, int itemIndex, T oldItem, T newItem);

        public event SyncListChanged Callback;

        /// <summary>
        /// Only this local list is kept; unlike Mirror, no change is queued for sending, so a list
        /// changed here reaches no other peer.
        /// </summary>
        private readonly List<T> objects = new List<T>();

        public int Count => objects.Count;

        /// <summary>
        /// Always false here, whereas in Mirror a client's copy is read-only and changing it
        /// throws.
        /// </summary>
        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => objects[index];
            set
            {
                T old = objects[index];
                objects[index] = value;
                Callback?.Invoke(Operation.OP_SET, index, old, value);
            }
        }

        public void Add(T item)
        {
            objects.Add(item);
            Callback?.Invoke(Operation.OP_ADD, objects.Count - 1, default, item);
        }

        public void Clear()
        {
            objects.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, 0, default, default);
        }

        public void Insert(int index, T item)
        {
            objects.Insert(index, item);
            Callback?.Invoke(Operation.OP_INSERT, index, default, item);
        }

        public bool Remove(T item)
        {
            int index = IndexOf(item);
            if (index < 0)
            {
                return false;
            }
            RemoveAt(index);
            return true;
        }

        public void RemoveAt(int index)
        {
            T old = objects[index];
            objects.RemoveAt(index);
            Callback?.Invoke(Operation.OP_REMOVEAT, index, old, default);
        }

        public bool Contains(T item) => objects.Contains(item);

        public int IndexOf(T item) => objects.IndexOf(item);

        public void CopyTo(T[] array, int arrayIndex) => objects.CopyTo(array, arrayIndex);

        public IEnumerator<T> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SyncDictionary<TKey, TValue> : SyncObject, IEnumerable<KeyValuePair<TKey, TValue>>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_CLEAR,
            OP_REMOVE,
            OP_SET,
        }

        public delegate void SyncDictionaryChanged(Operation op, TKey key, TValue item);

        public event SyncDictionaryChanged Callback;

        private readonly Dictionary<TKey, TValue> objects = new Dictionary<TKey, TValue>();

        public int Count => objects.Count;

        public TValue this[TKey key]
        {
            get => objects[key];
            set
            {
                bool existed = objects.ContainsKey(key);
                objects[key] = value;
                Callback?.Invoke(existed ? Operation.OP_SET : Operation.OP_ADD, key, value);
            }
        }

        public void Add(TKey key, TValue value)
        {
            objects.Add(key, value);
            Callback?.Invoke(Operation.OP_ADD, key, value);
        }

        public bool Remove(TKey key)
        {
            if (!objects.TryGetValue(key, out TValue old))
            {
                return false;
            }
            objects.Remove(key);
            Callback?.Invoke(Operation.OP_REMOVE, key, old);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, default, default);
        }

        public bool ContainsKey(TKey key) => objects.ContainsKey(key);

        public bool TryGetValue(TKey key, out TValue value) => objects.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class SyncHashSet<T> : SyncObject, IEnumerable<T>
    {
        public enum Operation : byte
        {
            OP_ADD,
            OP_CLEAR,
            OP_REMOVE,
        }

        public delegate void SyncSetChanged(Operation op, T item);

        public event SyncSetChanged Callback;

        private readonly HashSet<T> objects = new HashSet<T>();

        public int Count => objects.Count;

        public bool Add(T item)
        {
            if (!objects.Add(item))
            {
                return false;
            }
            Callback?.Invoke(Operation.OP_ADD, item);
            return true;
        }

        public bool Remove(T item)
        {
            if (!objects.Remove(item))
            {
                return false;
            }
            Callback?.Invoke(Operation.OP_REMOVE, item);
            return true;
        }

        public void Clear()
        {
            objects.Clear();
            Callback?.Invoke(Operation.OP_CLEAR, default);
        }

        public bool Contains(T item) => objects.Contains(item);

        public IEnumerator<T> GetEnumerator() => objects.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NetworkWriter
    {
        internal readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray() => buffer.ToArray();
    }

    public class NetworkReader
    {
        internal readonly MemoryStream buffer;

        public NetworkReader(byte[] bytes)
        {
            buffer = new MemoryStream(bytes);
        }
    }

    public static class NetworkWriterExtensions
    {
        public static void WriteInt32(this NetworkWriter writer, int value) => writer.buffer.Write(BitConverter.GetBytes(value), 0, 4);

        public static void WriteBoolean(this NetworkWriter writer, bool value) => writer.buffer.WriteByte(value ? (byte)1 : (byte)0);

        /// <summary>
        /// Strings are written as a 4-byte length, with -1 for null, followed by UTF-8 bytes;
        /// Mirror instead writes a 2-byte length plus one, with 0 for null.
        /// </summary>
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null)
            {
                writer.WriteInt32(-1);
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            writer.WriteInt32(bytes.Length);
            writer.buffer.Write(bytes, 0, bytes.Length);
        }

        public static void WriteGameObject(this NetworkWriter writer, GameObject value)
        {
            NetworkIdentity identity = value == null ? null : value.GetComponent<NetworkIdentity>();
            writer.WriteInt32(identity == null ? 0 : (int)identity.netId);
        }
    }

    public static class NetworkReaderExtensions
    {
        private static byte[] Read(NetworkReader reader, int count)
        {
            var bytes = new byte[count];
            if (reader.buffer.Read(bytes, 0, count) != count)
            {
                throw new EndOfStreamException("NetworkReader: not enough data");
            }
            return bytes;
        }

        public static int ReadInt32(this NetworkReader reader) => BitConverter.ToInt32(Read(reader, 4), 0);

        public static bool ReadBoolean(this NetworkReader reader) => Read(reader, 1)[0] != 0;

        public static string ReadString(this NetworkReader reader)
        {
            int length = reader.ReadInt32();
            return length < 0 ? null : Encoding.UTF8.GetString(Read(reader, length));
        }

        public static GameObject ReadGameObject(this NetworkReader reader)
        {
            uint netId = (uint)reader.ReadInt32();
            // Looks only in the server's spawned table, whereas Mirror also uses the client's
            // table when no server is running, so on a pure client this gives null.
            return NetworkServer.spawned.TryGetValue(netId, out NetworkIdentity identity) ? identity.gameObject : null;
        }
    }
}
