using Common;
using ZenreVex.Common;

namespace ZenreVex.Database.Repositories.Players
{
    /// <summary>One range of the players list's filters: its title and bounds.</summary>
    public class RangeRowViewModel : ObservableObject
    {
        public string Title { get; }

        private double left;
        public double Left { get => left; set { left = value; RaisePropertyChanged(); } }

        private double right;
        public double Right { get => right; set { right = value; RaisePropertyChanged(); } }

        /// <summary>
        /// The bounds are taken as given; Left is not checked against Right.
        /// </summary>
        public RangeRowViewModel(string title, Range range)
        {
            Title = title;
            Set(range);
        }

        /// <summary>
        /// Each bound raises its own change.
        /// </summary>
        public void Set(Range range)
        {
            Left = range.Left;
            Right = range.Right;
        }

        public Range ToRange() => new Range(Left, Right);
    }
}
