using System.Collections.ObjectModel;
using System.Collections.Specialized;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public partial class HandStrengthExpressionPanelViewModel
    {
        /// <summary>
        /// Cards and commands exist before the model is loaded; each card in the list reports
        /// its changes to the panel.
        /// </summary>
        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager)
        {
            this.undoRedoManager = undoRedoManager;
            Cards = new ObservableCollection<HandStrengthCardViewModel>();
            Cards.CollectionChanged += OnCardsCollectionChanged;
            RegisterCommands();
            Model = model;
            SetModel(model);
        }

        private void OnCardsCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            foreach (HandStrengthCardViewModel card in args.OldItems ?? new HandStrengthCardViewModel[0])
            {
                card.Modified -= OnCardModified;
                card.TreeChanged -= OnCardTreeChanged;
            }

            foreach (HandStrengthCardViewModel card in args.NewItems ?? new HandStrengthCardViewModel[0])
            {
                card.Parent = this;
                card.Modified += OnCardModified;
                card.TreeChanged += OnCardTreeChanged;
            }

            OnCardsModified(sender, args);
        }
    }
}
