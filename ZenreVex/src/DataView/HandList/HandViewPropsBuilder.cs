using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView.HandList
{
    /// <summary>Fluent set-up of a HandViewProps for a loaded hand.</summary>
    public class HandViewPropsBuilder
    {
        private readonly HandViewProps props;

        public HandViewPropsBuilder(Hand hand)
        {
            props = new HandViewProps(hand);
        }

        public HandViewPropsBuilder Player(string nickname)
        {
            props.PlayerInFocus = nickname;
            return this;
        }

        public HandViewPropsBuilder Player(IFocusedPlayerProvider provider)
        {
            // Unlike the hand-id builder, this goes into the context and leaves any nickname as it
            // is.
            props.Context.IFocusedPlayerProvider = provider;
            return this;
        }

        public HandViewPropsBuilder Group(FilterGroup group)
        {
            props.Group = group;
            return this;
        }

        /// <summary>
        /// Returns the same instance the calls above changed.
        /// </summary>
        public HandViewProps Build() => props;
    }
}
