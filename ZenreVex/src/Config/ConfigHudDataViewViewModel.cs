/*
 * Bridges ConfigHudDataView and a bindable editor. SetModel copies five model values into
 * properties that raise change notifications. GetModel writes the same five back onto the model
 * passed in and returns that model. The field initializers supply values only until SetModel first
 * runs.
 */
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.Config
{
    public class ConfigHudDataViewViewModel : ConfigViewModelBase<ConfigHudDataView>
    {
        /// <summary>
        /// These initializers match ConfigHudDataView's defaults for the same settings, but
        /// SetModel overwrites them whenever it runs.
        /// </summary>
        private bool showOpportunities = true;

        private int verticalOffsetBetweenStats;

        private int horizontalOffsetBetweenStats;

        private int minOppsToShowAutoVsHero = 0;
        private int minOppsToSubstituteByAutoVsHero = 10;

        /// <summary>
        /// Both bool fields start false here although the model defaults them to true; SetModel
        /// replaces them from the model on load.
        /// </summary>
        private bool showAutoVsHero;

        private bool addLeadingZeroToSingleDigitStats;

        public ConfigHudDataViewViewModel([NotNull] ConfigHudDataView model, bool setModel = true, object parent = null) 
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Инициализация полей модели
        /// </summary>
        /// <param name="model"></param>
        public override void SetModel(ConfigHudDataView model)
        {
            // Assigning through the properties rather than the fields makes each value raise
            // PropertyChanged, so bound controls refresh after a load.
            ShowOpportunities = model.ShowOpportunities;
            MinOppsToShowAutoVsHero = model.MinOppsToShowAutoVsHero;
            MinOppsToSubstituteByAutoVsHero = model.MinOppsToSubstituteByAutoVsHero;
            ShowAutoVsHero = model.ShowAutoVsHero;
            AddLeadingZeroToSingleDigitStats = model.AddLeadingZeroToSingleDigitStats;
        }

        /// <summary>
        /// Применение изменений к модели
        /// </summary>
        /// <param name="model"></param>
        public override ConfigHudDataView GetModel(ConfigHudDataView model)
        {
            // The passed model is changed in place, and the return value is that same object.
            model.ShowOpportunities = ShowOpportunities;
            model.MinOppsToShowAutoVsHero = MinOppsToShowAutoVsHero;
            model.MinOppsToSubstituteByAutoVsHero = MinOppsToSubstituteByAutoVsHero;
            model.ShowAutoVsHero = ShowAutoVsHero;
            model.AddLeadingZeroToSingleDigitStats = AddLeadingZeroToSingleDigitStats;

            return model;
        }
        
        public bool ShowOpportunities
        {
            get
            {
                return showOpportunities;
            }
            set
            {
                showOpportunities = value;
                // There is no equality check, so any assignment raises PropertyChanged, even one
                // that repeats the current value.
                RaisePropertyChanged(() => ShowOpportunities);
            }
        }

        public int VerticalOffsetBetweenStats
        {
            get
            {
                return verticalOffsetBetweenStats;
            }
            set
            {
                verticalOffsetBetweenStats = value;
                RaisePropertyChanged(() => VerticalOffsetBetweenStats);
            }
        }

        public int HorizontalOffsetBetweenStats
        {
            get
            {
                return horizontalOffsetBetweenStats;
            }
            set
            {
                horizontalOffsetBetweenStats = value;
                RaisePropertyChanged(() => HorizontalOffsetBetweenStats);
            }
        }


        /// <summary>
        /// The two thresholds are stored independently; nothing here checks one against the other
        /// or rejects negative values, so any int reaches the model.
        /// </summary>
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
