using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Common
{
    /// <summary>
    /// What a drag carries: one or more objects; a drop target asks for the first of the type it
    /// takes.
    /// </summary>
    public class DragInfo
    {
        public List<object> Datas { get; } = new List<object>();

        public DragInfo AddData(object data)
        {
            Datas.Add(data);
            return this;
        }

        /// <summary>
        /// Adds the object, found later by GetData under any type it is of.
        /// </summary>
        public void AddDataAndCast(object data)
        {
            AddData(data);
        }

        /// <summary>
        /// The first carried object that is a T, or null.
        /// </summary>
        public T GetData<T>()
        {
            return Datas.OfType<T>().FirstOrDefault();
        }
    }
}
