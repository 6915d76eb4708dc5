using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The colour markers the user can put on players; by default one for regulars and one for
    /// fish.
    /// </summary>
    [ProtoContract]
    public class ConfigColorMarkers : SingleFileObject<ConfigColorMarkers>
    {
        private static ConfigColorMarkers instance;

        /// <summary>
        /// OverwriteList makes the stored list replace these defaults on load instead of being
        /// appended to them.
        /// </summary>
        [ProtoMember(1, OverwriteList = true)]
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>
        {
            new ColorMarker { Id = new Guid("5e0c2d6a-3f0e-4c47-9a55-2a9e0f1f6a01"), Name = "Reg", Color = "#FF2E7D32", IsReg = true },
            new ColorMarker { Id = new Guid("5e0c2d6a-3f0e-4c47-9a55-2a9e0f1f6a02"), Name = "Fish", Color = "#FFC62828", IsReg = false }
        };

        /// <summary>
        /// Created and loaded on first access. The check is not locked.
        /// </summary>
        public static ConfigColorMarkers I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigColorMarkers().Load()); }

        /// <summary>
        /// Returns null when no marker has the id.
        /// </summary>
        public ColorMarker Find(Guid id) => ColorMarkers.FirstOrDefault(x => x.Id == id);
    }
}
