using System;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    /// <summary>
    /// Exchange ratios, each in dollars per one unit of the currency, and the currency that
    /// winnings are shown in.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigCurrencies : SingleFileObject<ConfigCurrencies>
    {
        private static ConfigCurrencies instance;

        [ProtoMember(1)]
        public double EuroToUsdRatio = 1.1;

        [ProtoMember(2)]
        public double PountToUsdRatio = 1.25;

        [ProtoMember(3)]
        public double YuanToUSDRatio = 0.14;

        [ProtoMember(4)]
        public double RupeeToUsdRatio = 0.012;

        [ProtoMember(5)]
        public Currencies MainCurrency = Currencies.Dollar;

        public static ConfigCurrencies I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigCurrencies().Load()); }
    }
}
