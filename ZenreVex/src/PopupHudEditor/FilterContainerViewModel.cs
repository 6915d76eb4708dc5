/*
 * Base for view models whose model carries a filter id. It turns the id into a Filter object for
 * binding, writes the id back into the model, and accepts a Filter dropped onto it. When a saved
 * filter with the same id is published, it takes that filter, using the subscription made in the
 * constructor.
 */
using System;
using Common;
using static Common.Workflow;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    public class FilterContainerViewModel<T> :
        ViewModelBase<T>,
        IDropReceiver<Filter>,
        IFilterContainer
        where T : IFilterContainer
    {
        private readonly UndoRedoManager undoRedoManager;
        private Filter filter;

        protected FilterContainerViewModel(T model, UndoRedoManager undoRedoManager, object parent) : base(model, true, parent)
        {
            this.undoRedoManager = undoRedoManager;
            EventAggregator.GetEvent<MultiEntitySaved<Filter>>().Subscribe(OnEntitySaved);
        }

        public Filter Filter
        {
            get => filter;
            set
            {
                filter = value;
                RaisePropertyChanged(nameof(Filter));
            }
        }

        public int FilterId
        {
            // No filter reads as id 0, and GetModel writes that 0 back into the model.
            get => Filter?.Id ?? 0;
            set
            {
                // Looks the filter up by id. The Filter setter raises its own notification, and
                // FilterId is notified after it.
                Filter = MultyEntityExtensions.GetFilter(value);
                RaisePropertyChanged("FilterId");
            }
        }

        public override void SetModel(T model)
        {
            FilterId = model.FilterId;
        }

        public override T GetModel(T model)
        {
            int filterId = Filter != null ? Filter.Id : 0;

            model.FilterId = filterId;
            return model;
        }

        /// <summary>
        /// Accepts any dragged filter, and Receive then takes its id.
        /// </summary>
        public bool OnDragOver(Filter obj)
        {
            return true;
        }

        public void Receive(Filter filter)
        {
            FilterId = filter.Id;
        }

        private void OnEntitySaved(Filter f)
        {
            // Matches by id only, so the saved instance replaces the held one even when it is a
            // different object.
            if (f.Id == FilterId)
            {
                Filter = f;
            }
        }
    }
}
