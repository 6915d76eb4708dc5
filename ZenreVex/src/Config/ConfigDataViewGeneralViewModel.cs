/*
 * Bridges a ConfigDataViewGeneral settings object and a bindable editor. SetModel pushes the
 * model's values into properties whose setters each raise a change notification, and GetModel
 * writes the edited values back onto a given model. The foreground colour travels through a
 * ColorPickerViewModel: one is created from the model's colour on load, and its SelectedColor is
 * read on save. The properties hold the editor's state between the two calls, so GetModel reports
 * whatever was last assigned to them.
 */
using ZenreVex.Common;
using JetBrains.Annotations;

namespace ZenreVex.Config
{
    public class ConfigDataViewGeneralViewModel : ConfigViewModelBase<ConfigDataViewGeneral>
    {
        private double maxValueToDisplayOneDecimal;

        private bool displayDecimalOnlyForNonStandartStats;

        private bool display99InsteadOf100;

        private double oppsFontSize;

        private ColorPickerViewModel oppsForegroundBrush;

        private int maxOppsToShowOpps;

        private double statOpacityInCaseOfSmallSample;

        private int maxOppsToEnableStatOpacity;

        private bool isOpportunitiesInScopes;

        /// <summary>
        /// The constructor passes model, setModel and parent to ConfigViewModelBase unchanged and
        /// adds no work of its own.
        /// </summary>
        public ConfigDataViewGeneralViewModel([NotNull] ConfigDataViewGeneral model, bool setModel = true, object parent = null)
            : base(model, setModel, parent)
        {
        }

        /// <summary>
        /// Инициализация полей модели
        /// </summary>
        /// <param name="model"></param>
        public override void SetModel(ConfigDataViewGeneral model)
        {
            // A fresh picker wraps the model's colour on each load and replaces any picker bound
            // before, so the view sees a new OppsForegroundBrush object rather than a changed
            // colour.
            OppsForegroundBrush = new ColorPickerViewModel(model.OppsForegroundBrush);
            MaxOppsToShowOpps = model.MaxOppsToShowOpps;
            StatOpacityInCaseOfSmallSample = model.StatOpacityInCaseOfSmallSample;
            IsOpportunitiesInScopes = model.IsOpportunitiesInScopes;
            MaxOppsToEnableStatOpacity = model.MaxOppsToEnableStatOpacity;
            MaxValueToDisplayOneDecimal = model.MaxValueToDisplayOneDecimal;
            Display99InsteadOf100 = model.Display99InsteadOf100;
            OppsFontSize = model.OppsFontSize;
        }

        /// <summary>
        /// Применение изменений к модели
        /// </summary>
        /// <param name="model"></param>
        public override ConfigDataViewGeneral GetModel(ConfigDataViewGeneral model)
        {
            // The colour is read from the picker's SelectedColor, so OppsForegroundBrush must
            // already be assigned, normally by SetModel, or this line throws
            // NullReferenceException.
            model.OppsForegroundBrush = OppsForegroundBrush.SelectedColor;
            model.MaxOppsToShowOpps = MaxOppsToShowOpps;
            model.StatOpacityInCaseOfSmallSample = StatOpacityInCaseOfSmallSample;
            model.MaxOppsToEnableStatOpacity = MaxOppsToEnableStatOpacity;
            model.IsOpportunitiesInScopes = IsOpportunitiesInScopes;

            model.MaxValueToDisplayOneDecimal = MaxValueToDisplayOneDecimal;
            model.Display99InsteadOf100 = Display99InsteadOf100;
            model.OppsFontSize = OppsFontSize;
            

            // The instance that was passed in is changed in place and returned, so the caller's
            // reference and the result are the same object.
            return model;
        }

        public double MaxValueToDisplayOneDecimal
        {
            get
            {
                return maxValueToDisplayOneDecimal;
            }
            set
            {
                maxValueToDisplayOneDecimal = value;
                // The setter has no equality check, so every assignment raises PropertyChanged
                // even when the value is unchanged, including each assignment SetModel makes.
                RaisePropertyChanged(() => MaxValueToDisplayOneDecimal);
            }
        }

        public bool DisplayDecimalOnlyForNonStandartStats
        {
            get
            {
                return displayDecimalOnlyForNonStandartStats;
            }
            set
            {
                displayDecimalOnlyForNonStandartStats = value;
                RaisePropertyChanged(() => DisplayDecimalOnlyForNonStandartStats);
            }
        }

        public bool Display99InsteadOf100
        {
            get
            {
                return display99InsteadOf100;
            }
            set
            {
                display99InsteadOf100 = value;
                RaisePropertyChanged(() => Display99InsteadOf100);
            }
        }

        public double OppsFontSize
        {
            get
            {
                return oppsFontSize;
            }
            set
            {
                oppsFontSize = value;
                RaisePropertyChanged(() => OppsFontSize);
            }
        }

        /// <summary>
        /// Only replacing the whole picker passes through this setter; a colour changed inside an
        /// existing picker raises no notification here.
        /// </summary>
        public ColorPickerViewModel OppsForegroundBrush
        {
            get
            {
                return oppsForegroundBrush;
            }
            set
            {
                oppsForegroundBrush = value;
                RaisePropertyChanged(() => OppsForegroundBrush);
            }
        }

        public int MaxOppsToShowOpps
        {
            get
            {
                return maxOppsToShowOpps;
            }
            set
            {
                maxOppsToShowOpps = value;
                RaisePropertyChanged(() => MaxOppsToShowOpps);
            }
        }

        public double StatOpacityInCaseOfSmallSample
        {
            get
            {
                return statOpacityInCaseOfSmallSample;
            }
            set
            {
                statOpacityInCaseOfSmallSample = value;
                RaisePropertyChanged(() => StatOpacityInCaseOfSmallSample);
            }
        }

        public int MaxOppsToEnableStatOpacity
        {
            get
            {
                return maxOppsToEnableStatOpacity;
            }
            set
            {
                maxOppsToEnableStatOpacity = value;
                RaisePropertyChanged(() => MaxOppsToEnableStatOpacity);
            }
        }

        public bool IsOpportunitiesInScopes
        {
            get
            {
                return isOpportunitiesInScopes;
            }
            set
            {
                isOpportunitiesInScopes = value;
                RaisePropertyChanged(() => IsOpportunitiesInScopes);
            }
        }
    }
}
