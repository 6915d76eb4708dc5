/*
 * Wraps an entity together with a selection flag for list binding. Each real change of the flag is
 * reported first to an optional observer and then through PropertyChanged.
 */
using Common;

namespace ZenreVex.Common
{
    public class SelectableEntityViewModel<T> : ObservableObject
    {
        #region Members
        private readonly ISelectableEntityViewModelObserver<T> _observer;
        #endregion

        #region Properties
        private T _entity;
        public T Entity
        {
            get => _entity;
            set => _entity = value;
        }

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                // Assigning the same value returns early, so the observer and bound views see only
                // actual changes.
                if (_isSelected == value)
                {
                    return;
                }

                _isSelected = value;
                _observer?.OnSelectedChanged(this);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
        #endregion

        #region .ctor
        public SelectableEntityViewModel(T entity, bool isSelected, ISelectableEntityViewModelObserver<T> observer)
        {
            // IsSelected is assigned while _observer is still unset, so the initial selection
            // never reaches the observer.
            IsSelected = isSelected;
            Entity = entity;
            _observer = observer;
        }
        #endregion
    }
}
