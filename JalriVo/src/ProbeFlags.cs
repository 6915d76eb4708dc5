/*
 * Stateless class whose only member is an empty public constructor.
 */
using JalriVo.Common;
using System.Runtime.CompilerServices;

namespace JalriVo
{
    public class ProbeFlags
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProbeFlags()
        {
          
		}
    }
}
