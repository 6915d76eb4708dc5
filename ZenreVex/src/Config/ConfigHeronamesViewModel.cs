using System.Collections.Generic;
using System.Linq;
using ZenreVex.Common;

namespace ZenreVex.Config
{
    /// <summary>
    /// Bindable editor for the hand-history folders of ConfigHeronames that auto import watches: the
    /// stored folders and an empty one to add; GetModel keeps the folders with a path (an emptied
    /// path removes its folder).
    /// </summary>
    public class ConfigHeronamesViewModel : ConfigViewModelBase<ConfigHeronames>
    {
        public ConfigHeronamesViewModel(ConfigHeronames model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        public List<FolderViewModel> HandHistoryFolders { get; private set; }

        public override void SetModel(ConfigHeronames model)
        {
            base.SetModel(model);
            HandHistoryFolders = model.HandHistoryFolders.Append(new FolderModel()).Select(x => new FolderViewModel(new FolderModel { Path = x.Path }, true, this)).ToList();
        }

        public override ConfigHeronames GetModel(ConfigHeronames model)
        {
            model.HandHistoryFolders = HandHistoryFolders.Where(x => !string.IsNullOrWhiteSpace(x.Path)).Select(x => x.GetModel()).ToList();
            return model;
        }
    }
}
