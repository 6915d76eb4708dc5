using System.Collections.Generic;
using System.Linq;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The game types settings page: each configured game type with its editor; GetModel writes the
    /// edits back into ConfigGameTypes.
    /// </summary>
    public class GameTypesPageViewModel
    {
        public GameTypesPageViewModel(ConfigGameTypes model)
        {
            Items = model.GameTypes.Select(x =>
            {
                var viewModel = new GameTypeViewModel();
                viewModel.SetModel(x.GameType);
                return new KeyValuePair<GameTypeOption, GameTypeViewModel>(x, viewModel);
            }).ToList();
        }

        public List<KeyValuePair<GameTypeOption, GameTypeViewModel>> Items { get; }

        public ConfigGameTypes GetModel(ConfigGameTypes model)
        {
            foreach (var item in Items)
            {
                item.Key.GameType = item.Value.GetModel(item.Key.GameType);
            }

            return model;
        }
    }
}
