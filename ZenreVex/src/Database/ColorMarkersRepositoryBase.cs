using System;
using System.Collections.Generic;
using System.IO;
using Common;
using ProtoBuf;

namespace ZenreVex.Database
{
    /// <summary>
    /// The markers the user set, as marker ids by player (or alias), kept as one entry of the
    /// large_objects table.
    /// </summary>
    public abstract class ColorMarkersRepositoryBase<TKey>
    {
        private readonly string objectName;
        private Dictionary<string, Guid> markers = new Dictionary<string, Guid>();

        protected ColorMarkersRepositoryBase(string objectName)
        {
            this.objectName = objectName;
        }

        protected abstract string ToName(TKey key);

        public void LoadAll()
        {
            var data = LargeObjectsTableHelper.Load(objectName);
            var loaded = data == null ? new Dictionary<string, Guid>() : Serializer.Deserialize<Dictionary<string, Guid>>(new MemoryStream(data));
            lock (this)
                markers = loaded;
        }

        /// <summary>
        /// The id of the marker set on the player, or null.
        /// </summary>
        public Guid? Get(TKey key)
        {
            lock (this)
                return markers.TryGetValue(ToName(key), out var id) ? id : (Guid?)null;
        }

        /// <summary>
        /// Sets the marker (null removes it) and saves all markers.
        /// </summary>
        public void Set(TKey key, Guid? markerId)
        {
            byte[] data;
            lock (this)
            {
                if (markerId.HasValue)
                    markers[ToName(key)] = markerId.Value;
                else
                    markers.Remove(ToName(key));
                data = ProtoHelper.SerializeToBytes(markers);
            }
            LargeObjectsTableHelper.Save(objectName, data);
        }
    }
}
