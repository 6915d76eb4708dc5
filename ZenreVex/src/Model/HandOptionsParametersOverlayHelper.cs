/*
 * Turns a dictionary of HandOptionParameters values into typed hand-level filter fields, following
 * the same pattern as the action helper. Build reads flags with GetBool and Left/Right pairs with
 * GetRange, then returns the helper for chaining. Fields stay null until Build runs.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Runtime.CompilerServices;

namespace ZenreVex.Model
{
    public class HandOptionsParametersOverlayHelper: EnumParametersHelper<HandOptionParameters>
    {
        public Range BigBlindRange;
        public bool? HeroOnBB;
        public bool? HeroOnSB;
        public bool? HeroOnSbOrBB;
        public Range ChipsumRange;
        public Range PlayersInHandRange;
        public bool? IsZoom;
        public Range AnteRange;
        public bool? IsFishOnBB;
        public bool? IsFishOnSB;
        public bool? IsFishOnSBorBB;
        public bool? IsRegsOnBlinds;
        public bool? IsSomebodyPostedBlindsOutOfQueue;


        public bool? IsHeroOnStraddle;
        public bool? HasStraddle;
        public bool? HasNoStraddle;
        public bool? IsFishOnStraddle;
        public bool? IsRegOnStraddle;


        public bool? IsOmaha;
        public bool? IsHoldem;

        public Range BBHiddenRange;
        public Range BuyInHiddenRange;

        /// <summary>
        /// A snapshot of _playersPosition taken by Build; it does not follow later changes to Pars.
        /// </summary>
        public Positions? PlayersPosition;

        /// <summary>
        /// Reads Pars on every access and casts the stored double to Positions. The explicit
        /// double-to-enum cast drops any fraction, so 2.7 becomes (Positions)2. A value with no
        /// matching enum member is kept as is.
        /// </summary>
        public Positions? _playersPosition => Pars.TryGetValue(HandOptionParameters.PlayersPosition, out double pos) ? (Positions?)pos : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars) : base(pars) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public HandOptionsParametersOverlayHelper Build()
        {
            // Both do/while(false) blocks run their bodies exactly once and serve only to group
            // assignments.
            do
            {
                BigBlindRange = GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
                HeroOnBB = GetBool(HandOptionParameters.HeroOnBb);
                HeroOnSB = GetBool(HandOptionParameters.HeroOnSB);
                HeroOnSbOrBB = GetBool(HandOptionParameters.HeroOnSBOrBB);
                ChipsumRange = GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
                PlayersInHandRange = GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
                IsZoom = GetBool(HandOptionParameters.IsZoom);
                IsOmaha = GetBool(HandOptionParameters.IsOmaha);
            } while (false);
            do
            {
                IsHoldem = GetBool(HandOptionParameters.IsHoldem);
                AnteRange = GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);
                IsFishOnBB = GetBool(HandOptionParameters.FishOnBB);
                IsFishOnSB = GetBool(HandOptionParameters.FishOnSB);
            } while (false);
            IsFishOnSBorBB = GetBool(HandOptionParameters.FishOnSBorBB);
            IsRegsOnBlinds = GetBool(HandOptionParameters.RegsOnBlinds);
            IsSomebodyPostedBlindsOutOfQueue = GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
            HasStraddle = GetBool(HandOptionParameters.HasStraddle);
            HasNoStraddle = GetBool(HandOptionParameters.HasNoStraddle);
            IsFishOnStraddle = GetBool(HandOptionParameters.IsFishOnStraddle);
            IsRegOnStraddle = GetBool(HandOptionParameters.IsRegOnStraddle);
            IsHeroOnStraddle = GetBool(HandOptionParameters.HeroOnStraddle);
            // Only the Right key is read and the lower bound is fixed at 0, so unlike GetRange
            // results this is never null. No key gives Range(0, +infinity), and BBHiddenRight = 50
            // gives Range(0, 50).
            BBHiddenRange = new Range(0, GetDouble(HandOptionParameters.BBHiddenRight) ?? double.PositiveInfinity);
            BuyInHiddenRange = new Range(0, GetDouble(HandOptionParameters.BuyInHiddenRight) ?? double.PositiveInfinity);
            PlayersPosition = _playersPosition;
            return this;
        }
    }
}
