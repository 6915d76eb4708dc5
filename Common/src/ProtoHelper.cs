using System;
using System.IO;
using ProtoBuf;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// protobuf-net serialization to files, byte arrays and base64 strings.
    /// </summary>
    public static class ProtoHelper
    {
        /// <summary>One file access at a time: threads saving the same settings would collide on the file.</summary>
        private static readonly object FileLocker = new object();

        /// <summary>
        /// Writes the object to the file, replacing it; the folder is created when missing.
        /// </summary>
        public static void SerializeToFile<T>(string path, T obj)
        {
            lock (FileLocker)
            {
                FileHelper.CreateIfNotExists(path);
                using (var stream = File.Create(path))
                {
                    Serializer.Serialize(stream, obj);
                }
            }
        }

        public static T DeserializeFromFile<T>(string path)
        {
            lock (FileLocker)
                using (var stream = File.OpenRead(path))
                {
                    return Serializer.Deserialize<T>(stream);
                }
        }

        public static byte[] SerializeToBytes<T>(T obj)
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, obj);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The object written with the given model, as base64.
        /// </summary>
        public static string SerializeToString(object obj, TypeModel model)
        {
            using (var stream = new MemoryStream())
            {
                model.Serialize(stream, obj);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>
        /// Reads base64 protobuf data, as SerializeToString writes it, with the default model.
        /// </summary>
        public static T Deserialize<T>(string data)
        {
            using (var stream = new MemoryStream(Convert.FromBase64String(data)))
            {
                return Serializer.Deserialize<T>(stream);
            }
        }
    }
}
