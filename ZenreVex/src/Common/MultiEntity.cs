using System.IO;
using ClientServerCommon;
using Common;
using ProtoBuf;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    /// <summary>
    /// An entity kept in its own protobuf file under PathsProvider.GetAbsoluteDir of its type and
    /// served by Repository&lt;T&gt;. An entity of a pack carries PackId/PackName; pack files are
    /// encrypted with PacksProvider.Key/IV and have the locked extension.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(Filter))]
    [ProtoInclude(101, typeof(ExpressionStat))]
    [ProtoInclude(102, typeof(Badge))]
    [ProtoInclude(103, typeof(HudProfile))]
    [ProtoInclude(104, typeof(PopupProfile))]
    [ProtoInclude(105, typeof(TemplatedBackground))]
    [ProtoInclude(106, typeof(TemplatedBorder))]
    [ProtoInclude(107, typeof(FilterGroup))]
    [ProtoInclude(108, typeof(PlayerAlias))]
    [ProtoInclude(109, typeof(RangeResearch.RangeReport))]
    public abstract class MultiEntity
    {
        [ProtoMember(1)]
        public int Id;
        [ProtoMember(2)]
        public string Name { get; set; }
        /// <summary>
        /// Shipped with the program.
        /// </summary>
        [ProtoMember(3)]
        public bool IsBase;
        [ProtoMember(4)]
        public string PackId;
        [ProtoMember(5)]
        public string PackName;
        [ProtoMember(6)]
        public bool IsHiddenInEditor;
        /// <summary>
        /// ModelModule.RemoveHighlyLockedMultiEntities deletes it when its pack is not purchased.
        /// </summary>
        [ProtoMember(7)]
        public bool ShouldBeRemovedIfNotPurchased;

        /// <summary>
        /// The file it was loaded from or last saved to; null for an entity never stored.
        /// </summary>
        internal string FilePath;

        /// <summary>
        /// Belongs to a pack.
        /// </summary>
        public bool IsLocked => !string.IsNullOrEmpty(PackId);

        public string GetFileName() => Id + PathsProvider.GetExtension(GetType());

        public string GetFilePath() => FilePath;

        /// <summary>
        /// The name, as lists show it.
        /// </summary>
        public override string ToString() => Name;

        /// <summary>
        /// Writes the entity to its file (a file with the locked extension encrypted with the pack key).
        /// </summary>
        internal void WriteFile()
        {
            if (FilePath == null)
                FilePath = PathsProvider.GetAbsoluteDir(GetType()) + "\\" + GetFileName();
            FileHelper.CreateIfNotExists(FilePath);
            byte[] bytes = ProtoHelper.SerializeToBytes(this);
            if (FilePath.EndsWith(PathsProvider.GetExtensionLocked(GetType())))
                bytes = SymmetricCryptHelper.Encrypt(bytes, PacksProvider.Key, PacksProvider.IV);
            File.WriteAllBytes(FilePath, bytes);
        }
    }
}
