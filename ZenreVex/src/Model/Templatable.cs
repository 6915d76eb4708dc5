using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// A value set on the spot (CustomValue) or taken from a stored template (TemplateId).
    /// </summary>
    [ProtoContract]
    public class Templatable<T> where T : class
    {
        [ProtoMember(1)]
        public T CustomValue;
        [ProtoMember(2)]
        public int TemplateId;

        public Templatable()
        {
        }

        public Templatable(T customValue)
        {
            CustomValue = customValue;
        }

        public Templatable(Template<T> template)
        {
            TemplateId = template.Id;
        }

        /// <summary>
        /// False when it holds nothing, or its template (a TemplatedBackground for a CellBackground,
        /// else a TemplatedBorder) no longer exists.
        /// </summary>
        public bool IsValid() => TemplateId == 0 ? CustomValue != null
            : typeof(T) == typeof(CellBackground) ? TemplateId.IsValidEntityId<TemplatedBackground>() : TemplateId.IsValidEntityId<TemplatedBorder>();
    }
}
