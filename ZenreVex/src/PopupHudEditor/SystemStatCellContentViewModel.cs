using ZenreVex.DataView;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A cell showing a stat the program computes itself (stack sizes, the notes icon).
    /// </summary>
    public class SystemStatCellContentViewModel : StatCellContentViewModelBase<SystemStatCellContent>
    {
        public SystemStatCellContentViewModel(SystemStatCellContent model, object parent) : base(model, parent)
        {
        }

        /// <summary>
        /// Display name of the system stat. An EntityId other than the four listed falls back to
        /// its own ToString, so an unlisted stat still shows something.
        /// </summary>
        public override string ToString()
        {
            switch (EntityId)
            {
                case ManualTreeHelper.SystemStatStacksize:
                    return "Stack size";
                case ManualTreeHelper.SystemStatEffStacksize:
                    return "Effective stack size";
                case ManualTreeHelper.SystemStatEffStacksizeVsHero:
                    return "Effective stack size vs hero";
                case ManualTreeHelper.SystemStatNotesIcon:
                    return "Notes icon";
                default:
                    return EntityId.ToString();
            }
        }
    }
}
