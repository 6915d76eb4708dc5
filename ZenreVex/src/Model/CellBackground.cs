/*
 * Stores a cell's background as one protobuf-serialized string that defaults to "Transparent";
 * Default builds a fresh object on every access, which IsDefault compares against.
 */
using System.Runtime.CompilerServices;
using System.Xml.Schema;
using System.Xml.Serialization;
using ProtoBuf;
using Common;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class CellBackground : IHasDefault<CellBackground>, IHasIsDefault
    {
        /// <summary>
        /// Protobuf field number 1; changing it would break reading data already serialized.
        /// </summary>
        [ProtoMember(1)] public string Background;

        #region DefaultValue

        /// <summary>
        /// Each call returns a new instance, so callers can mutate it freely.
        /// </summary>
        public static CellBackground Default
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new CellBackground
                {
                    Background = "Transparent",
                };
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        CellBackground IHasDefault<CellBackground>.Default()
        {
            return Default;
        }

        #endregion DefaultValue

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CopyFrom(CellBackground other)
        {
            Background = other.Background;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsDefault()
        {
            // String == is ordinal and case-sensitive, so "transparent" is not default.
            return Default.Background == Background;
        }
    }
}
