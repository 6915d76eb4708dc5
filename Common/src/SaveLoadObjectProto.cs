using System;
using System.IO;
using ProtoBuf.Meta;

namespace Common
{
    /// <summary>
    /// Saves objects to protobuf files and loads them back, with the default contracts or with the
    /// given type model (an older set of contracts, say).
    /// </summary>
    public class SaveLoadObjectProto
    {
        private readonly TypeModel model;

        public SaveLoadObjectProto() : this(RuntimeTypeModel.Default)
        {
        }

        public SaveLoadObjectProto(TypeModel model)
        {
            this.model = model;
        }

        /// <summary>
        /// Writes the object to the file, replacing it; the folder is created when missing.
        /// </summary>
        public void SaveObject<T>(string path, T obj)
        {
            FileHelper.CreateIfNotExists(path);
            using (var stream = File.Create(path))
            {
                model.Serialize(stream, obj);
            }
        }

        public T LoadObject<T>(string path)
        {
            using (var stream = File.OpenRead(path))
            {
                return (T)model.Deserialize(stream, null, typeof(T));
            }
        }

        /// <summary>
        /// As SaveObject; a failure is logged and gives false.
        /// </summary>
        public bool TrySaveObject<T>(string path, T obj)
        {
            try
            {
                SaveObject(path, obj);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Main.LogException("Cannot save " + path, ex);
                return false;
            }
        }

        /// <summary>
        /// As LoadObject; a missing or unreadable file gives the default (null).
        /// </summary>
        public T TryLoadObject<T>(string path)
        {
            try
            {
                return File.Exists(path) ? LoadObject<T>(path) : default(T);
            }
            catch (Exception ex)
            {
                Logger.Main.LogException("Cannot load " + path, ex);
                return default(T);
            }
        }
    }
}
