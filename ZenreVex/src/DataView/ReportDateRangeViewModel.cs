/*
 * Holds the editable state of a report date-range dialog and converts it to and from a
 * ReportDateRange model. SetModel copies a model into the bindable properties with change handling
 * switched off. After that, every property edit runs HandlePropertyChanged, which sets the
 * matching mode flag and, when the dates can be parsed, recomputes SelectedDateStart and
 * SelectedDateEnd through GetModel and the model's GetDateRange. Apply raises DateRangeChanged
 * only when the current model differs from LastAppliedDateRange, and Cancel restores that last
 * applied model. Closing the dialog by any other route applies the range when the apply command
 * allows it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView
{
    public class ReportDateRangeViewModel : ObservableObject, IDataErrorInfo
    {
        /// <summary>
        /// While true, HandlePropertyChanged ignores every notification, so the many property
        /// writes in SetModel neither flip mode flags nor recompute dates on a half-copied state.
        /// </summary>
        private bool isUpdatingModel;
        private DateTime selectedDateStart;
        private DateTime selectedDateEnd;
        private bool allTime;
        private bool today;
        private bool yesterday;
        private bool thisWeek;
        private bool lastWeek;
        private bool thisMonth;
        private bool lastMonth;
        private bool thisYear;
        private bool lastYear;
        private bool isLastHoursSelected;
        private bool isLastDaysSelected;
        private bool isSpecificDatesSelected;
        private int lastHoursCount;
        private int lastDaysCount;
        private string dateStarts;
        private string dateEnds;
        private bool isDialogOpened;
        /// <summary>
        /// Raised by Apply with the new model, and only when that model is not Equal to
        /// LastAppliedDateRange.
        /// </summary>
        public event Action<ReportDateRange> DateRangeChanged;
        /// <summary>
        /// The baseline that Apply compares against and Cancel restores; it must be set before
        /// either runs, since both dereference it.
        /// </summary>
        public ReportDateRange LastAppliedDateRange;

        /// <summary>
        /// Listening to its own PropertyChanged routes every setter below through
        /// HandlePropertyChanged.
        /// </summary>
        public ReportDateRangeViewModel() => PropertyChanged += HandlePropertyChanged;
        
        public void SetModel(ReportDateRange model)
        {
            isUpdatingModel = true;
            AllTime = model.AllTime;
            Today = model.Today;
            Yesterday = model.Yesterday;
            ThisWeek = model.ThisWeek;
            LastWeek = model.LastWeek;
            ThisMonth = model.ThisMonth;
            LastMonth = model.LastMonth;
            ThisYear = model.ThisYear;
            LastYear = model.LastYear;
            IsLastHoursSelected = model.IsLastHoursSelected;
            IsLastDaysSelected = model.IsLastDaysSelected;
            IsSpecificDatesSelected = model.IsSpecificDatesSelected;
            // Non-positive counts fall back to defaults, so a model with LastHoursCount 0 shows 12
            // hours and one with LastDaysCount 0 shows 3 days.
            LastHoursCount = model.LastHoursCount > 0 ? model.LastHoursCount : 12;
            LastDaysCount = model.LastDaysCount > 0 ? model.LastDaysCount : 3;
            DateEnds = model.DateEnds.ToString(DateFormat);
            // A default start date is replaced by the end date minus one month; AddMonths clamps
            // the day to the shorter month when needed.
            DateStarts = model.DateStarts != default(DateTime)
                ? model.DateStarts.ToString(DateFormat)
                : model.DateEnds.AddMonths(-1).ToString(DateFormat);
            // Runs while isUpdatingModel is still true, so the SelectedDate setters it calls are
            // not fed back into HandlePropertyChanged.
            UpdateSelectedDates(model);
            isUpdatingModel = false;
        }

        public ReportDateRange GetModel()
        {
            ReportDateRange model = new ReportDateRange
            {
                AllTime = AllTime,
                Today = Today,
                Yesterday = Yesterday,
                ThisWeek = ThisWeek,
                LastWeek = LastWeek,
                ThisMonth = ThisMonth,
                LastMonth = LastMonth,
                ThisYear = ThisYear,
                LastYear = LastYear,
                IsLastHoursSelected = IsLastHoursSelected,
                IsLastDaysSelected = IsLastDaysSelected,
                IsSpecificDatesSelected = IsSpecificDatesSelected,
                LastHoursCount = LastHoursCount,
                LastDaysCount = LastDaysCount
            };
            // The strings are parsed only in specific-dates mode, and ParseExact throws if the
            // trimmed text does not match DateFormat. That is why HandlePropertyChanged and
            // CanApply check AreDatesValid before this method is reached. In every other mode the
            // start is default(DateTime) and the end is DateTime.Now.
            model.DateStarts = IsSpecificDatesSelected ? DateTime.ParseExact(DateStarts.Trim(), DateFormat, null, DateTimeStyles.None) : default(DateTime);
            model.DateEnds = IsSpecificDatesSelected ? DateTime.ParseExact(DateEnds.Trim(), DateFormat, null, DateTimeStyles.None) : DateTime.Now;
            return model;
        }

        public List<int> AvailableHours { get; set; }

        public List<int> AvailableDays { get; set; }

        public DateTime SelectedDateStart
        {
            get => selectedDateStart;
            set
            {
                selectedDateStart = value;
                RaisePropertyChanged("SelectedDateStart");
            }
        }

        public DateTime SelectedDateEnd
        {
            get => selectedDateEnd;
            set
            {
                selectedDateEnd = value;
                RaisePropertyChanged("SelectedDateEnd");
            }
        }

        public bool AllTime
        {
            get => allTime;
            set
            {
                allTime = value;
                RaisePropertyChanged("AllTime");
            }
        }

        public bool Today
        {
            get => today;
            set
            {
                today = value;
                RaisePropertyChanged("Today");
            }
        }

        public bool Yesterday
        {
            get => yesterday;
            set
            {
                yesterday = value;
                RaisePropertyChanged("Yesterday");
            }
        }

        public bool ThisWeek
        {
            get => thisWeek;
            set
            {
                thisWeek = value;
                RaisePropertyChanged("ThisWeek");
            }
        }

        public bool LastWeek
        {
            get => lastWeek;
            set
            {
                lastWeek = value;
                RaisePropertyChanged("LastWeek");
            }
        }

        public bool ThisMonth
        {
            get => thisMonth;
            set
            {
                thisMonth = value;
                RaisePropertyChanged("ThisMonth");
            }
        }

        public bool LastMonth
        {
            get => lastMonth;
            set
            {
                lastMonth = value;
                RaisePropertyChanged("LastMonth");
            }
        }

        public bool ThisYear
        {
            get => thisYear;
            set
            {
                thisYear = value;
                RaisePropertyChanged("ThisYear");
            }
        }

        public bool LastYear
        {
            get => lastYear;
            set
            {
                lastYear = value;
                RaisePropertyChanged("LastYear");
            }
        }

        public bool IsLastHoursSelected
        {
            get => isLastHoursSelected;
            set
            {
                isLastHoursSelected = value;
                RaisePropertyChanged("IsLastHoursSelected");
            }
        }

        public bool IsLastDaysSelected
        {
            get => isLastDaysSelected;
            set
            {
                isLastDaysSelected = value;
                RaisePropertyChanged("IsLastDaysSelected");
            }
        }

        public bool IsSpecificDatesSelected
        {
            get => isSpecificDatesSelected;
            set
            {
                isSpecificDatesSelected = value;
                RaisePropertyChanged("IsSpecificDatesSelected");
            }
        }

        public int LastHoursCount
        {
            get => lastHoursCount;
            set
            {
                lastHoursCount = value;
                RaisePropertyChanged("LastHoursCount");
            }
        }

        public int LastDaysCount
        {
            get => lastDaysCount;
            set
            {
                lastDaysCount = value;
                RaisePropertyChanged("LastDaysCount");
            }
        }

        /// <summary>
        /// All parsing and formatting of DateStarts and DateEnds uses this pattern, so text typed
        /// into those fields must match it exactly.
        /// </summary>
        public static string DateFormat = "dd.MM.yyyy";

        public string DateStarts
        {
            get => dateStarts;
            set
            {
                dateStarts = value;
                RaisePropertyChanged("DateStarts");
            }
        }

        public string DateEnds
        {
            get => dateEnds;
            set
            {
                dateEnds = value;
                RaisePropertyChanged("DateEnds");
            }
        }

        public bool IsDialogOpened
        {
            get => isDialogOpened;
            set
            {
                bool changed = isDialogOpened != value;
                isDialogOpened = value;
                RaisePropertyChanged("IsDialogOpened");
                // A true-to-false change closes the dialog; when it does not come from Apply or
                // Cancel, the range is applied if valid, so dismissing the dialog acts like Apply.
                // isClosingByCommand stops Apply from re-entering itself and keeps Cancel from
                // applying.
                if (changed && !value && !isClosingByCommand && ApplyRangeCommand.CanExecute(null))
                    ApplyRangeCommand.Execute(null);
            }
        }

        public ICommand ApplyRangeCommand
        {
            // A new RelayCommand is built on each read, and CanApply is evaluated against the
            // current state whenever it is checked.
            get => new RelayCommand(Apply, CanApply);
        }

        public ICommand CancelCommand => new RelayCommand(Cancel);

        public void OnSelectedDateChanged() => UpdateSelectedDates(GetModel());

        /// <summary>
        /// Preset and relative modes can always be applied; specific dates must both parse and keep
        /// the end on or after the start.
        /// </summary>
        private bool CanApply() => !IsSpecificDatesSelected || AreDatesValid();

        /// <summary>
        /// Both strings must parse exactly before the comparison; equal dates pass because of
        /// &gt;=. Unlike GetModel and the indexer, the text is not trimmed here, so surrounding
        /// spaces make it fail.
        /// </summary>
        private bool AreDatesValid()
        {
            DateTime dateTime;
            return DateTime.TryParseExact(DateStarts, DateFormat, null, DateTimeStyles.None,
                       out dateTime) &&
                   DateTime.TryParseExact(DateEnds, DateFormat, null, DateTimeStyles.None,
                       out dateTime) &&
                   DateTime.ParseExact(DateEnds, DateFormat, null) >=
                   DateTime.ParseExact(DateStarts, DateFormat, null);
        }

        /// <summary>
        /// When GetDateRange returns null, the previously selected dates stay as they are.
        /// </summary>
        private void UpdateSelectedDates(ReportDateRange model)
        {
            DateRange dateRange = model.GetDateRange();
            if (dateRange != null)
            {
                SelectedDateStart = dateRange.StartDate;
                SelectedDateEnd = dateRange.EndDate;
            }
        }

        private bool isClosingByCommand;

        private void Cancel()
        {
            // The flag is set before closing so the IsDialogOpened setter does not apply the
            // edited range, and SetModel then rolls the fields back to the last applied model.
            isClosingByCommand = true;
            IsDialogOpened = false;
            SetModel(LastAppliedDateRange);
            isClosingByCommand = false;
        }

        private void Apply()
        {
            isClosingByCommand = true;
            ReportDateRange dateRange = GetModel();
            // Comparing by Equals means reapplying an unchanged range closes the dialog without
            // raising DateRangeChanged.
            if (!LastAppliedDateRange.Equals(dateRange))
            {
                LastAppliedDateRange = dateRange;
                DateRangeChanged?.Invoke(dateRange);
            }
            IsDialogOpened = false;
            isClosingByCommand = false;
        }

        /// <summary>
        /// Spans under 24 hours include times, while longer ones show dates only. For example,
        /// 10:00 to 16:30 on the same day is 6.5 hours, so both ends print as "dd.MM.yyyy H:mm"; a
        /// 48-hour span prints only "dd.MM.yyyy".
        /// </summary>
        public override string ToString() => SelectedDateEnd.Subtract(SelectedDateStart).TotalHours < 24.0
            ? string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy H:mm"),
                SelectedDateEnd.ToString("dd.MM.yyyy H:mm"))
            : string.Format("{0} - {1}", SelectedDateStart.ToString("dd.MM.yyyy"),
                SelectedDateEnd.ToString("dd.MM.yyyy"));

        /// <summary>
        /// Validation lookup for bindings: only DateStarts and DateEnds are checked, after
        /// trimming, and null means valid. An end earlier than the start is not reported here;
        /// CanApply rejects it.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                if (columnName == "DateStarts" && !DateTime.TryParseExact(DateStarts.Trim(), DateFormat, null,
                        DateTimeStyles.None, out DateTime _))
                    return "Incorrect format";
                if (columnName == "DateEnds" && !DateTime.TryParseExact(DateEnds.Trim(), DateFormat, null,
                        DateTimeStyles.None, out DateTime _))
                    return "Incorrect format";
                return null;
            }
        }

        public string Error { get; set; }

        private void HandlePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores notifications from SetModel's bulk writes.
            if (isUpdatingModel)
                return;
            // Editing a count or a date string selects its mode. Each flag set here raises its own
            // notification and re-enters this handler, so dates may be recomputed twice for one
            // edit.
            if (e.PropertyName == "LastDaysCount")
                IsLastDaysSelected = true;
            if (e.PropertyName == "LastHoursCount")
                IsLastHoursSelected = true;
            if (e.PropertyName == "DateStarts")
                IsSpecificDatesSelected = true;
            if (e.PropertyName == "DateEnds")
                IsSpecificDatesSelected = true;
            // The selected-date setters are called from UpdateSelectedDates, so recomputing on
            // their notifications would recurse. Opening or closing the dialog does not change the
            // range either.
            if (e.PropertyName == "SelectedDateStart" || e.PropertyName == "SelectedDateEnd" ||
                e.PropertyName == "IsDialogOpened")
                return;
            // Recomputation calls GetModel, which would throw on unparseable specific dates, so it
            // runs only when those dates are not in use or are valid.
            if (!IsSpecificDatesSelected || AreDatesValid())
                OnSelectedDateChanged();
        }
    }
}
