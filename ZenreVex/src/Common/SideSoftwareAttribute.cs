using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Hud;

namespace ZenreVex.Common
{
    /// <summary>Side software that sends a room's live table messages.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SideSoftwareAttribute : Attribute
    {
        public List<SideSoftware> SideSoftwares { get; }

        public SideSoftwareAttribute(params SideSoftware[] sideSoftwares) => SideSoftwares = sideSoftwares.ToList();
    }
}
