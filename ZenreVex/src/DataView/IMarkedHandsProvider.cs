using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataView
{
    /// <summary>The hands the user marked in the hand views.</summary>
    public interface IMarkedHandsProvider
    {
        void Mark(Hand hand);
        void Unmark(Hand hand);
        bool IsHandMarked(Hand hand);
    }
}
