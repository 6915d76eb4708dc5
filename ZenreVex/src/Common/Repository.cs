using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClientServerCommon;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// All stored entities of one type, loaded from PathsProvider.GetAbsoluteDir&lt;T&gt;() (made when
    /// missing) and its subfolders. Pack files are read with PacksProvider.Key/IV; without the key (or with another
    /// one) they are skipped. Of several files with one id the first is kept.
    /// </summary>
    public class Repository<T> where T : MultiEntity
    {
        private readonly object locker = new object();

        public Repository()
        {
            Load();
        }

        public List<T> ListObjects { get; private set; } = new List<T>();

        public void Load()
        {
            var list = new List<T>();
            string dir = PathsProvider.GetAbsoluteDir<T>();
            // The folder is made here, so that every data folder the program has run on holds one
            // for each entity type (LockConfig reads them all).
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
            {
                T entity = LoadFile(file);
                if (entity != null && list.All(x => x.Id != entity.Id))
                {
                    entity.FilePath = file;
                    list.Add(entity);
                }
            }
            lock (locker)
                ListObjects = list;
        }

        private static T LoadFile(string file)
        {
            try
            {
                if (file.EndsWith(PathsProvider.GetExtension<T>()))
                    return ProtoHelper.DeserializeFromFile<T>(file);
                if (file.EndsWith(PathsProvider.GetExtensionLocked<T>()) && PacksProvider.Key != null)
                    return Serializer.Deserialize<T>(new MemoryStream(SymmetricCryptHelper.Decrypt(File.ReadAllBytes(file), PacksProvider.Key, PacksProvider.IV)));
            }
            catch (Exception e)
            {
                LogSessions.Main.LogException("Repository: can't load " + file, e);
            }
            return null;
        }

        public T Get(int id)
        {
            lock (locker)
                return ListObjects.FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Writes the entity to its file and puts it in place of the one with its id; an entity with
        /// id 0 gets the next free id first.
        /// </summary>
        public T Save(T entity)
        {
            lock (locker)
            {
                if (entity.Id == 0)
                    entity.Id = ListObjects.Select(x => x.Id).DefaultIfEmpty(0).Max() + 1;
                int index = ListObjects.FindIndex(x => x.Id == entity.Id);
                // The list is left untouched when the entity is already in it, so callers may save
                // while they enumerate ListObjects.
                if (index >= 0 && ListObjects[index] != entity)
                {
                    entity.FilePath = entity.FilePath ?? ListObjects[index].FilePath;
                    ListObjects[index] = entity;
                }
                else if (index < 0)
                    ListObjects.Add(entity);
                entity.WriteFile();
            }
            return entity;
        }

        /// <summary>
        /// Removes the entity and deletes its file.
        /// </summary>
        public void Remove(T entity)
        {
            lock (locker)
            {
                ListObjects.Remove(entity);
                if (entity.FilePath != null && File.Exists(entity.FilePath))
                    File.Delete(entity.FilePath);
            }
        }
    }
}
