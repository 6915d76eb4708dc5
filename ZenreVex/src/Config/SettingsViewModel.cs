using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Config
{
    /// <summary>
    /// The settings window: the pages of the [Config] settings, then data view, preflop and postflop
    /// diagrams, notes, game types and maintenance; Save saves every page.
    /// </summary>
    public class SettingsViewModel : ObservableObject
    {
        private SettingsPage selectedPage;

        public SettingsViewModel()
        {
            Pages = SettingsPage.FromConfigAttributes(typeof(SettingsViewModel).Assembly);
            Pages.Add(SettingsPage.Create("Data View", ConfigDataViewGeneral.I, new ConfigDataViewGeneralViewModel(ConfigDataViewGeneral.I)));
            // A scratch Model: the preview reads GetModel() on every change, which must not write into the singleton before Save.
            var preflopDiagram = new ConfigPreflopDiagramViewModel { Model = new ConfigPreflopDiagram() };
            preflopDiagram.SetModel(ConfigPreflopDiagram.I);
            Pages.Add(SettingsPage.Create("Preflop Diagram", ConfigPreflopDiagram.I, preflopDiagram));
            var postflopDiagram = new ConfigPostflopDiagramViewModel();
            postflopDiagram.SetModel(ConfigPostflopDiagram.I);
            Pages.Add(SettingsPage.Create("Postflop Diagram", ConfigPostflopDiagram.I, postflopDiagram));
            var notes = new ConfigNotesViewModel();
            notes.SetModel(ConfigNotes.I);
            Pages.Add(SettingsPage.Create("Notes", ConfigNotes.I, notes));
            var gameTypes = new GameTypesPageViewModel(ConfigGameTypes.I);
            Pages.Add(new SettingsPage("Game Types", gameTypes, () => gameTypes.GetModel(ConfigGameTypes.I).Save()));
            Pages.Add(new SettingsPage("Maintenance", new ConfigMaintainanceViewModel { FiltersMaintainance = new FiltersMaintainaceViewModel() }, null));
            selectedPage = Pages.First();
        }

        public List<SettingsPage> Pages { get; }

        public SettingsPage SelectedPage
        {
            get => selectedPage;
            set
            {
                selectedPage = value;
                RaisePropertyChanged(nameof(SelectedPage));
            }
        }

        public void Save()
        {
            Pages.ForEach(x => x.Save());
        }
    }
}
