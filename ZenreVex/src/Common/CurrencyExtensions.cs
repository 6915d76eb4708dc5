using System;
using System.Runtime.CompilerServices;
using ZenreVex.Config;
using ZenreVex.DataView;
using ZenreVex.Poker;
using JalriVo;

namespace ZenreVex.Common
{
    public static class CurrencyExtensions
    {
        /// <summary>
        /// Converts a dollar amount into the given currency by dividing by that currency's
        /// dollars-per-unit ratio. It mirrors the double overload below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DollarTo(this int amount, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return amount;
                case Currencies.Euro:
                    return amount / ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return amount / ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return amount / ConfigCurrencies.I.YuanToUSDRatio;
                case Currencies.IndianRupee:
                    return amount / ConfigCurrencies.I.RupeeToUsdRatio;
                // Play money has no cash value, so any amount becomes 0 instead of throwing.
                case Currencies.PlayMoney:
                    return 0;
                // Zero, the enum default, is treated as dollars. Because this switch compiles,
                // zero cannot equal any member already listed above.
                case default(Currencies):
                    return amount;
                // Points and Chips are not listed, so they land here and throw.
                default:
                    throw new NotImplementedException();
            }
        }


        /// <summary>
        /// Example: with a Euro ratio of 1.25, 100 dollars becomes 100 / 1.25 = 80 euros.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double DollarTo(this double amount, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return amount;
                case Currencies.Euro:
                    return amount / ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return amount / ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return amount / ConfigCurrencies.I.YuanToUSDRatio;
                case Currencies.IndianRupee:
                    return amount / ConfigCurrencies.I.RupeeToUsdRatio;
                case Currencies.PlayMoney:
                    return 0;
                case default(Currencies):
                    return amount;
                default:
                    throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// This is the strict mapping. Chip and any other unlisted unit throw, and the message
        /// tells the caller that stored stats may need rebuilding.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Currencies ToCurrencyOrCatch(this AmountUnits units)
        {
            switch (units)
            {
            case AmountUnits.USD:
                    return Currencies.Dollar;
                case AmountUnits.EUR:
                    return Currencies.Euro;
                case AmountUnits.GBP:
                    return Currencies.Pound;
                case AmountUnits.RMB:
                    return Currencies.Yuan;
                case AmountUnits.INR:
                    return Currencies.IndianRupee;
                default:
                    throw new InvalidOperationException(
                        $"Can't amount unints {units} to currency. Probably rebuild stats required.");
            }
        }
        
        /// <summary>
        /// Same mapping as ToCurrencyOrCatch, but it returns null for unlisted units such as Chip,
        /// so callers can test the result instead of catching.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Currencies? ToCurrency(this AmountUnits units)
        {
            switch (units)
            {
                case AmountUnits.USD:
                    return Currencies.Dollar;
                case AmountUnits.EUR:
                    return Currencies.Euro;
                case AmountUnits.GBP:
                    return Currencies.Pound;
                case AmountUnits.RMB:
                    return Currencies.Yuan;
                case AmountUnits.INR:
                    return Currencies.IndianRupee;
            }

            return null;
        }
        
        /// <summary>
        /// PlayMoney maps to Chip, and ToCurrencyOrCatch throws on Chip. So play money does not
        /// survive a round trip through AmountUnits. Points, Chips and zero throw here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static AmountUnits ToAmountUnits(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return AmountUnits.USD;
                case Currencies.Euro:
                    return AmountUnits.EUR;
                case Currencies.Pound:
                    return AmountUnits.GBP;
                case Currencies.PlayMoney:
                    return AmountUnits.Chip;
                case Currencies.Yuan:
                    return AmountUnits.RMB;
                case Currencies.IndianRupee:
                    return AmountUnits.INR;
                default:
                    throw new InvalidOperationException(
                        $"Can't convert currency {currency} to amount units. Probably rebuild stats required.");
            }
        }
        
        /// <summary>
        /// Inverse of DollarTo: it multiplies by the currency's dollars-per-unit ratio. Example:
        /// 100 euros at a ratio of 1.25 gives 125 dollars.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ToDollar(this double value, Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return value;
                case Currencies.Euro:
                    return value*ConfigCurrencies.I.EuroToUsdRatio;
                case Currencies.Pound:
                    return value*ConfigCurrencies.I.PountToUsdRatio;
                case Currencies.Yuan:
                    return value * ConfigCurrencies.I.YuanToUSDRatio;
                case Currencies.IndianRupee:
                    return value * ConfigCurrencies.I.RupeeToUsdRatio;
                // Points, PlayMoney and Chips all count as worth 0 dollars. Since they sit beside
                // the default case, none of them is zero.
                case Currencies.Points:
                    return 0;
                case default(Currencies):
                    return value;
                case Currencies.PlayMoney:
                    return 0;
                case Currencies.Chips:
                    return 0;
                default:
                    throw new NotImplementedException();
            }
        }
        
        /// <summary>
        /// Widens to double, converts, then narrows back, so the result carries only float
        /// precision.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ToDollar(this float value, Currencies currency)
        {
            return (float) ToDollar((double) value, currency);
        }

        /// <summary>
        /// The target is ConfigCurrencies.I.MainCurrency, read at call time, so changing it in
        /// config changes later results.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double InMainCurrency(this int value, Currencies from)
        {
            return ConvertCurrencies(value, from, ConfigCurrencies.I.MainCurrency);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ConvertCurrencies(this int value, Currencies from, Currencies to)
        {
            return ConvertCurrencies((double) value, from, to);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static float ConvertCurrencies(this float value, Currencies from, Currencies to)
        {
            return (float) ConvertCurrencies((double) value, from, to);
        }

        /// <summary>
        /// Currencies without a dollar value convert to 0 when they are the source. Points and
        /// Chips throw when they are the target, because DollarTo does not list them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static double ConvertCurrencies(this double value, Currencies from, Currencies to)
        {
            // Equal currencies return the value untouched. Without this, PlayMoney to PlayMoney
            // would give 0 and Points to Points would throw. It also skips the ratio lookups.
            if (from == to) return value;
            
            // Example: 100 euros to pounds, with a Euro ratio of 1.1 and a Pound ratio of 1.25:
            // 100 * 1.1 = 110 dollars, then 110 / 1.25 = 88 pounds.
            return value.ToDollar(from).DollarTo(to);
        }

        
        /// <summary>
        /// Parses only an exact single symbol, the inverse of ToAbbreviation for the five cash
        /// currencies. Any other string, including "Pt", surrounding spaces or null, reaches the
        /// throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Currencies ReadCurrency(this string str)
        {
            switch (str)
            {
                case "$":
                    return Currencies.Dollar;
                case "€":
                    return Currencies.Euro;
                case "£":
                    return Currencies.Pound;
                case "¥":
                    return Currencies.Yuan;
                case "₹":
                    return Currencies.IndianRupee;

            }

            throw new InvalidOperationException();
        }
        
        
        /// <summary>
        /// Returns a display symbol. Chips, PlayMoney and zero give null, so callers must handle a
        /// missing symbol. Values not listed throw.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToAbbreviation(this Currencies currency)
        {
            switch (currency)
            {
                case Currencies.Dollar:
                    return "$";
                case Currencies.Euro:
                    return "€";
                case Currencies.Pound:
                    return "£";
                case Currencies.Yuan:
                    return "¥";
                case Currencies.IndianRupee:
                    return "₹";
                case Currencies.Points:
                    return "Pt";
                case Currencies.Chips:
                    return null;
                case Currencies.PlayMoney:
                    return null;
                case default(Currencies):
                    return null;
            }

            throw new NotImplementedException();
        }
        

        /// <summary>
        /// Maps the Currency enum onto Currencies one to one for seven members. Any other value
        /// throws NotImplementedException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Currencies ToCurrencies(this Currency c)
        {
            switch (c)
            {
                case Currency.USD:
                    return Currencies.Dollar;
                case Currency.EUR:
                    return Currencies.Euro;
                case Currency.GBP:
                    return Currencies.Pound;
                case Currency.CNY:
                    return Currencies.Yuan;
                case Currency.Point:
                    return Currencies.Points;
                case Currency.Chip:
                    return Currencies.Chips;
                case Currency.INR:
                    return Currencies.IndianRupee;

            }
            
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reverse of ToCurrencies. PlayMoney and zero have no Currency counterpart and throw, as
        /// do any members not listed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Currency ToCurrency(this Currencies c)
        {
            switch (c)
            {
                case Currencies.Dollar:
                    return Currency.USD;
                case Currencies.Euro:
                    return Currency.EUR;
                case Currencies.Pound:
                    return Currency.GBP;
                case Currencies.Yuan:
                    return Currency.CNY;
                case Currencies.Points:
                    return Currency.Point;
                case Currencies.Chips:
                    return Currency.Chip;
                case Currencies.IndianRupee:
                    return Currency.INR;

            }
            
            throw new NotImplementedException();
        }
    }
}
