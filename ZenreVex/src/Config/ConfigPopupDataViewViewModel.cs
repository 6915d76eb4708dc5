/*
 * Bridges ConfigPopupDataView and a bindable editor that share the same four settings. SetModel
 * copies each setting into a property that raises a change notification. GetModel writes them back
 * onto the model passed in and returns that same object.
 */
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.Config
{
    public class ConfigPopupDataViewViewModel : ConfigViewModelBase<ConfigPopupDataView>
    {
        /// <summary>
        /// showAutoVsHero and addLeadingZeroToSingleDigitStats start false while the model defaults
        /// them to true, and the two counts start at the model's 0 and 10; SetModel replaces all
        /// four on load.
        /// </summary>
        private bool showAutoVsHero;

        private int minOppsToShowAutoVsHero = 0;
        private int minOppsToSubstituteByAutoVsHero = 10;

        private bool addLeadingZeroToSingleDigitStats;

        public ConfigPopupDataViewViewModel([NotNull] ConfigPopupDataView model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Инициализация полей модели
        /// </summary>
        /// <param name="model"></param>
        public override void SetModel(ConfigPopupDataView model)
        {
            // The values are set through the properties so that each assignment notifies bound
            // controls; with no equality check, even unchanged values raise PropertyChanged.
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            ShowAutoVsHero = model.ShowAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        /// <summary>
        /// Применение изменений к модели
        /// </summary>
        /// <param name="model"></param>
        public override ConfigPopupDataView GetModel(ConfigPopupDataView model)
        {
            // Any int the editor holds is written as is; no range check and no ordering check
            // between the two thresholds is made.
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            // The argument is returned, so callers can use the result directly and still hold the
            // same object.
            return model;
        }

        public bool ShowAutoVsHero
        {
            get
            {
                return showAutoVsHero;
            }
            set
            {
                showAutoVsHero = value;
                RaisePropertyChanged(() => ShowAutoVsHero);
            }
        }

        public int MinOppsToShowAutoVsHero
        {
            get
            {
                return minOppsToShowAutoVsHero;
            }
            set
            {
                minOppsToShowAutoVsHero = value;
                RaisePropertyChanged(() => MinOppsToShowAutoVsHero);
            }
        }
        public int MinOppsToSubstituteByAutoVsHero
        {
            get
            {
                return minOppsToSubstituteByAutoVsHero;
            }
            set
            {
                minOppsToSubstituteByAutoVsHero = value;
                RaisePropertyChanged(() => MinOppsToSubstituteByAutoVsHero);
            }
        }

        public bool AddLeadingZeroToSingleDigitStats
        {
            get
            {
                return addLeadingZeroToSingleDigitStats;
            }
            set
            {
                addLeadingZeroToSingleDigitStats = value;
                RaisePropertyChanged(() => AddLeadingZeroToSingleDigitStats);
            }
        }
    }
}
