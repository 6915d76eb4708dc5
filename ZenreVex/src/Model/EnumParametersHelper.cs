/*
 * Base for helpers that read a Dictionary<T, double> of parameters by key. Absent keys become
 * null, and present ones become a bool, a double or a Range for the derived Build methods.
 */
using Common;
using ZenreVex.Common;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class EnumParametersHelper<T>
    {
        protected readonly Dictionary<T, double> Pars;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EnumParametersHelper(Dictionary<T, double> pars)
        {
            Pars = pars;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected bool? GetBool(T par)
        {
            if (Pars.TryGetValue(par, out var val)) return val.IsAlmostEqual(1, 1e-06);

            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected Range GetRange(T parLeft, T parRight)
        {
            // Returns null only when both keys are absent. If just one side is present, the other
            // falls back to 0 or positive infinity.
            if (!Pars.ContainsKey(parLeft) && !Pars.ContainsKey(parRight)) return null;

            return new Range(GetDouble(parLeft) ?? 0, GetDouble(parRight) ?? double.PositiveInfinity);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected double? GetDouble(T par)
        {
            if (Pars.TryGetValue(par, out var val)) return val;

            return null;
        }
    }
}
