using Common;

namespace ZenreVex.Common
{
    public static class ViewModelTreeHelper
    {
        /// <summary>
        /// The nearest view model of type T up the Parent chain, or null.
        /// </summary>
        public static T FindParent<T>(IHasParent viewModel) where T : class
        {
            return viewModel.FindParent<T>();
        }
    }
}
