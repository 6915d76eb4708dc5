/*
 * Edits one range research report and builds its result. SetModel copies the stored report into
 * bindable properties, and GetModel writes them back. SaveReport persists the report whenever a
 * tracked property, the base stats range, the expression or either custom dialog changes. The
 * Build and Rebuild commands first pass CanSave, then run a RangeReportBuilder whose observer
 * drives BuildProgress. The result is saved on a background task, and a summary line and a result
 * view model are published. Config and repository events refill the pick lists for color markers,
 * game types, popup profiles and aliases, and the custom filter and custom popup are kept mutually
 * exclusive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using ZenreVex.Common;
using ZenreVex.Common.Controls.CustomControls;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.Properties;
using Common;
namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The IReportLoadingObserver callback, OnPlayerDataLoaded, is implemented as an empty method,
    /// so these notifications change nothing here.
    /// </summary>
    public class RangeReportViewModel : MultiEntityViewModel<RangeReport>, IReportLoadingObserver
    {
        /// <summary>
        /// Reads and writes report headers for this report's Id; the save at the end of a build
        /// goes through the service resolved from Workflow instead.
        /// </summary>
        private readonly IRangeResearchDbService reportService;

        /// <summary>
        /// Replaced by a new source at the start of each build and cancelled by StopFinder, so Stop
        /// always targets the build most recently started.
        /// </summary>
        private CancellationTokenSource buildCancellationTokenSource;
        private List<Rooms> availableRooms;
        
        
        /// <summary>
        /// True only while the finished result is being written to the database; CanStopFinder
        /// returns false during that window, so Stop cannot interrupt the save.
        /// </summary>
        private bool popupIsOpened;

        private List<PopupProfile> availableProfiles;
        private List<ColorMarker> availableColorMarkers;
        private List<GameTypeOption> availableGameTypes;
        private List<PlayerAlias> availableAliases;
        private PlayerAlias selectedAlias;
        private bool isNameInEditMode;
        private BaseStatsRangeViewModel baseStatsRange;
        private StatisticalExpressionViewModel expression;
        private bool isFish;
        private bool isReg;
        private ColorMarker colorMarker;
        private GameTypeOption gameType;
        private ProgressViewModel buildProgress;
        private bool hasReportResult;
        private string buildProgressResult;
        private PopupProfile popupProfile;
        private Rooms room;

        private bool isOpeningReport;
        private double loadReportProgressPercents;
        private RangeReportResultViewModel result;
        private bool isReportTabSelected;
        private CustomFilterDialogViewModel customFilterDialog;
        private CustomPopupDialogViewModel customPopupDialog;
        /// <summary>
        /// Together with isCustomFilterDialogAvailable, this lets the view enable only one custom
        /// dialog at a time: each flag is true only while the other dialog has no entity.
        /// </summary>
        private bool isCustomPopupDialogAvailable;
        private bool isCustomFilterDialogAvailable;

        /// <summary>
        /// Fills the room, game type, profile and alias lists before SetModel, then refreshes color
        /// markers afterwards so the marker SetModel chose is kept. Handlers are attached only
        /// after SetModel has assigned every property, so that first load raises no saves.
        /// Subscriptions to config and repository events keep the pick lists current for the life
        /// of the view model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeReportViewModel(RangeReport model, IRangeResearchDbService reportService) : base(model, false)
        {
            this.reportService = reportService;
            // Every enum value is offered, including value 0, which GetModel stores as a null
            // room.
            this.AvailableRooms = Enum.GetValues(typeof(Rooms)).Cast<Rooms>().ToList();
            this.AvailableGameTypes = ConfigGameTypes.I.GameTypes;
            this.UpdatePopupProfiles();
            this.UpdateAliases();
            this.SetModel(model);
            this.UpdateColorMarkers();

            this.PropertyChanged += this.OnEntityChanged;
            // These handlers bind to the BaseStatsRange and Expression instances that SetModel has
            // just created.
            this.BaseStatsRange.Changed += this.OnBaseStatsRangeChanged;
            this.Expression.PropertyChanged += this.OnExpressionChanged;
            this.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigColorMarkers>>().Subscribe(this.OnColorMarkersChanged);
            this.EventAggregator.GetEvent<global::Common.CompositeEvents.SingletonChanged<ConfigGameTypes>>().Subscribe(this.OnGameTypesChanged);
            this.EventAggregator.GetEvent<MultiEntitySaved<PopupProfile>>().Subscribe(this.OnPopupProfilesChanged);
            this.EventAggregator.GetEvent<MultiEntityCreated<PopupProfile>>().Subscribe(this.OnPopupProfileAdded);
            this.EventAggregator.GetEvent<MultiEntityDeleted<PopupProfile>>().Subscribe(this.OnPopupProfileRemoved);
            this.EventAggregator.GetEvent<MultiEntitySaved<PlayerAlias>>().Subscribe(this.OnAliasChanged);
            this.EventAggregator.GetEvent<MultiEntityCreated<PlayerAlias>>().Subscribe(this.OnAliasAdded);
            this.EventAggregator.GetEvent<MultiEntityDeleted<PlayerAlias>>().Subscribe(this.OnAliasRemoved);

            // A stored header means the report was built before. The result view model starts from
            // the header alone, and HasReportResult set to true disables Build and enables
            // Rebuild.
            RangeReportResultHeader header = reportService.GetReportHeader(model.Id);
            if (header != null)
            {
                this.HasReportResult = true;
                this.Result = new RangeReportResultViewModel(new RangeReportResult { Header = header });
            }
        }

        /// <summary>
        /// Loads the model into bindable properties and resolves stored ids against config and
        /// repositories, with fallbacks for missing ones. It rebuilds the summary text from any
        /// stored header and creates both custom dialogs with their cross-clearing handlers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(RangeReport model)
        {
            base.SetModel(model);

            this.BaseStatsRange = new BaseStatsRangeViewModel(model.BaseStatsRange, true);

            // The expression editor is told the expression must be boolean, so CanSave's
            // verification checks it as a true or false filter.
            this.Expression = new StatisticalExpressionViewModel(model.Expression, true) { ShouldBeBoolean = true };
            this.IsReg = model.IsReg;
            this.IsFish = model.IsFish;

            // Guid.Empty means no marker; an id that no longer matches a configured marker also
            // yields null, and UpdateColorMarkers later replaces null with the blank entry.
            this.ColorMarker = model.ColorMarkerId != Guid.Empty ? ConfigColorMarkers.I.ColorMarkers.FirstOrDefault(x => x.Id == model.ColorMarkerId) : null;
            // Id 0 or an unknown id falls back to the first configured game type. GameType stays
            // null only when config has no game types, which keeps both build commands disabled.
            this.GameType = model.GameTypeOptionId != 0 ? ConfigGameTypes.I.FindGameType(model.GameTypeOptionId) : null;
            if (this.GameType == null)
            {
                this.GameType = ConfigGameTypes.I.GameTypes.FirstOrDefault();
            }
            // A missing or unresolved profile id falls back to the first profile in the
            // repository.
            this.PopupProfile = model.PopupProfileId.GetEntity<PopupProfile>() ?? Workflow.Get<Repository<PopupProfile>>().ListObjects.FirstOrDefault();
            // A null room maps to enum value 0, and GetModel maps 0 back to null, so the round
            // trip keeps "no room".
            this.Room = (Rooms)(model.Room ?? 0);

            RangeReportResultHeader header = this.reportService.GetReportHeader(model.Id);

            if (header != null)
            {
                // Custom reports show found players and hands processed. Others show two ratios:
                // for example, PlayersFound 40, PlayersProcessed 1000 and PlayersLoaded 35 give
                // "40/1000 found, 35/40 loaded".
                this.BuildProgressResult = header.Report.IsCustomFilterReport || header.Report.IsCustomPopupReport
                    ? $"{header.PlayersFound} {Properties.RangeResearch.PlayersFound}, {header.HandsProcessed} {Properties.RangeResearch.HandsProcessed}"
                    : $"{header.PlayersFound}/{header.PlayersProcessed} {Properties.RangeResearch.PlayersFound}, {header.PlayersLoaded}/{header.PlayersFound} {Properties.RangeResearch.PlayersLoaded}";

                // DateTime.MinValue marks a header with no build date, so the "built" line is left
                // out.
                if (header.DateBuilt != DateTime.MinValue)
                {
                    this.BuildProgressResult += $"\n{Properties.RangeResearch.Built} {header.DateBuilt}";
                }
            }

            // Alias id 0 means no alias, and SelectedAlias is left unchanged in that case.
            if (this.Model.AliasId != 0)
            {
                this.SelectedAlias = this.Model.AliasId.GetEntity<PlayerAlias>();
            }

            this.CustomFilterDialog = new CustomFilterDialogViewModel(this.Model.CustomFilter) { EntityName = PropertiesHelper<Properties.Common>.GetValue("Stat") };
            this.CustomPopupDialog = new CustomPopupDialogViewModel(this.Model.CustomPopup);
            // Choosing a popup clears the filter dialog. If a result header exists, the popup is
            // copied into it and saved, and the result is marked not loaded so it is read again.
            // Clearing the popup only re-enables the filter dialog.
            this.CustomPopupDialog.SelectedEntityChanged += popup =>
                                                              {
                                                                  if (popup != null)
                                                                  {
                                                                      this.CustomFilterDialog.Entity = null;

                                                                      if (this.Result?.Result?.Header?.Report != null)
                                                                      {
                                                                          this.Result.Result.Header.Report.CustomPopup = popup;

                                                                          this.reportService.SaveReportHeader(this.Result.Result.Header);

                                                                          this.Result.IsLoaded = false;
                                                                      }
                                                                  }

                                                                  this.IsCustomFilterDialogAvailable = popup == null;

                                                                  // SaveReport goes through GetModel, which reads both
                                                                  // dialogs' Entity, so the cleared filter and the new
                                                                  // popup are persisted together.
                                                                  this.SaveReport();
                                                              };

            // Mirror of the popup handler: a chosen filter clears the popup and disables the popup
            // dialog, but no result header is touched.
            this.CustomFilterDialog.SelectedEntityChanged += filter =>
                                                              {
                                                                  if (filter != null)
                                                                  {
                                                                      this.CustomPopupDialog.Entity = null;
                                                                  }

                                                                  this.IsCustomPopupDialogAvailable = filter == null;

                                                                  this.SaveReport();
                                                              };

            // The initial availability comes from the model, so a report saved with one custom
            // choice opens with the other dialog disabled.
            this.IsCustomFilterDialogAvailable = this.Model.CustomPopup == null;
            this.IsCustomPopupDialogAvailable = this.Model.CustomFilter == null;
        }

        /// <summary>
        /// Base fields are copied first, then every editable property is written over the model.
        /// SaveReport and the build paths both rely on this to capture the whole form.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override RangeReport GetModel(RangeReport model)
        {
            base.GetModel(model);

            model.BaseStatsRange = this.BaseStatsRange.GetModel();
            // Expects GameType to be set; SetModel falls back to the first configured type to
            // provide it.
            model.GameTypeOptionId = this.GameType.Id;
            model.Expression = this.Expression.GetModel();
            // The blank entry that UpdateColorMarkers puts first has a null Color, so choosing it
            // stores Guid.Empty, the same as having no marker.
            model.ColorMarkerId = this.ColorMarker == null || this.ColorMarker.Color == null ? Guid.Empty : this.ColorMarker.Id;
            model.IsReg = this.IsReg;
            model.IsFish = this.IsFish;
            model.Room = this.Room == 0 ? (Rooms?)null : this.Room;
            // Zero stands for "none" in both ids; the null first entry of AvailableAliases
            // therefore saves as AliasId 0.
            model.PopupProfileId = this.PopupProfile?.Id ?? 0;
            model.AliasId = this.SelectedAlias?.Id ?? 0;
            model.CustomFilter = this.CustomFilterDialog.Entity;
            model.CustomPopup = this.CustomPopupDialog.Entity;

            return model;
        }

        /// <summary>
        /// Filled once in the constructor and never refreshed, so no change notification is raised.
        /// </summary>
        public List<Rooms> AvailableRooms
        {
            get
            {
                return this.availableRooms;
            }
            set
            {
                this.availableRooms = value;
            }
        }

        public List<PopupProfile> AvailableProfiles
        {
            get => this.availableProfiles;
            set
            {
                this.availableProfiles = value;
                this.RaisePropertyChanged("AvailableProfiles");
            }
        }
        public List<ColorMarker> AvailableColorMarkers
        {
            get
            {
                return this.availableColorMarkers;
            }
            set
            {
                this.availableColorMarkers = value;
                this.RaisePropertyChanged("AvailableColorMarkers");
            }
        }

        public List<GameTypeOption> AvailableGameTypes
        {
            get
            {
                return this.availableGameTypes;
            }
            set
            {
                this.availableGameTypes = value;
                this.RaisePropertyChanged("AvailableGameTypes");
            }
        }

        public List<PlayerAlias> AvailableAliases
        {
            get
            {
                return this.availableAliases;
            }
            set
            {
                this.availableAliases = value;
                this.RaisePropertyChanged("AvailableAliases");
            }
        }
        public PlayerAlias SelectedAlias
        {
            get
            {
                return this.selectedAlias;
            }
            set
            {
                this.selectedAlias = value;
                this.RaisePropertyChanged("SelectedAlias");
            }
        }
        public bool IsNameInEditMode
        {
            get
            {
                return this.isNameInEditMode;
            }
            set
            {
                this.isNameInEditMode = value;
                this.RaisePropertyChanged("IsNameInEditMode");
            }
        }

        public BaseStatsRangeViewModel BaseStatsRange
        {
            get
            {
                return this.baseStatsRange;
            }
            set
            {
                this.baseStatsRange = value;

                this.RaisePropertyChanged("BaseStatsRange");
            }
        }

        public StatisticalExpressionViewModel Expression
        {
            get
            {
                return this.expression;
            }
            set
            {
                this.expression = value;
                this.RaisePropertyChanged("Expression");

            }
        }
        public bool IsFish
        {
            get
            {
                return this.isFish;
            }
            set
            {
                this.isFish = value;

                this.RaisePropertyChanged("IsFish");
            }
        }
        public bool IsReg
        {
            get
            {
                return this.isReg;
            }
            set
            {
                this.isReg = value;

                this.RaisePropertyChanged("IsReg");
            }
        }

        public ColorMarker ColorMarker
        {
            get
            {
                return this.colorMarker;
            }
            set
            {
                this.colorMarker = value;
                this.RaisePropertyChanged("ColorMarker");

            }
        }

        public GameTypeOption GameType
        {
            get
            {
                return this.gameType;
            }
            set
            {
                this.gameType = value;
                this.RaisePropertyChanged("GameType");

            }
        }

        public ProgressViewModel BuildProgress
        {
            get
            {
                return this.buildProgress;
            }
            set
            {
                this.buildProgress = value;
                this.RaisePropertyChanged("BuildProgress");
            }
        }

        public bool HasReportResult
        {
            get
            {
                return this.hasReportResult;
            }
            set
            {
                this.hasReportResult = value;
                this.RaisePropertyChanged("HasReportResult");
            }
        }

        public string BuildProgressResult
        {
            get
            {
                return this.buildProgressResult;
            }
            set
            {
                this.buildProgressResult = value;
                this.RaisePropertyChanged("BuildProgressResult");
            }
        }

        public PopupProfile PopupProfile
        {
            get
            {
                return this.popupProfile;
            }

            set
            {
                this.popupProfile = value;
                this.RaisePropertyChanged("PopupProfile");
            }
        }

        public Rooms Room
        {
            get
            {
                return this.room;
            }

            set
            {
                this.room = value;
                this.RaisePropertyChanged("Room");
            }
        }

        public bool IsOpeningReport
        {
            get
            {
                return this.isOpeningReport;
            }
            set
            {
                this.isOpeningReport = value;
                this.RaisePropertyChanged("IsOpeningReport");
            }
        }
        public double LoadReportProgressPercents
        {
            get
            {
                return this.loadReportProgressPercents;
            }
            set
            {
                this.loadReportProgressPercents = value;
                this.RaisePropertyChanged("LoadReportProgressPercents");
            }
        }

        public RangeReportResultViewModel Result
        {
            get
            {
                return this.result;
            }
            set
            {
                this.result = value;
                this.RaisePropertyChanged("Result");
            }
        }

        public bool IsReportTabSelected
        {
            get
            {
                return this.isReportTabSelected;
            }
            set
            {
                this.isReportTabSelected = value;
                this.RaisePropertyChanged("IsReportTabSelected");
            }
        }

        public CustomFilterDialogViewModel CustomFilterDialog
        {
            get
            {
                return this.customFilterDialog;
            }

            set
            {
                this.customFilterDialog = value;
                this.RaisePropertyChanged("CustomFilterDialog");
            }
        }

        public CustomPopupDialogViewModel CustomPopupDialog
        {
            get
            {
                return this.customPopupDialog;
            }

            set
            {
                this.customPopupDialog = value;
                this.RaisePropertyChanged("CustomPopupDialog");
            }
        }

        /// <summary>
        /// True when a custom popup or filter is chosen. CanSave then lets the build run even when
        /// no hands have been built.
        /// </summary>
        public bool ContainsStatsToBuild => this.CustomPopupDialog.Entity != null || this.CustomFilterDialog.Entity != null;

        public bool IsCustomPopupDialogAvailable
        {
            get
            {
                return this.isCustomPopupDialogAvailable;
            }

            set
            {
                this.isCustomPopupDialogAvailable = value;
                this.RaisePropertyChanged("IsCustomPopupDialogAvailable");
            }
        }

        public bool IsCustomFilterDialogAvailable
        {
            get
            {
                return this.isCustomFilterDialogAvailable;
            }

            set
            {
                this.isCustomFilterDialogAvailable = value;
                this.RaisePropertyChanged("IsCustomFilterDialogAvailable");
            }
        }

        /// <summary>
        /// Runs from BuildReportCommand as async void, so any exception from the awaited build is
        /// not returned to the command. SaveEntity persists the current form first, and the saved
        /// report is what gets built.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void BuildReport()
        {
            if (!this.CanSave())
            {
                return;
            }

            await this.SaveReportToDatabase(this.GetModel().SaveEntity());
        }

        /// <summary>
        /// Clears the old summary, creates an observer that both the progress view and the builder
        /// share, and awaits the build with a fresh cancellation token. It then saves the result
        /// off the UI thread and publishes the summary and the new result view model.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async Task SaveReportToDatabase(RangeReport report)
        {
            this.BuildProgressResult = null;
            // With HasReportResult false, both command predicates now depend only on
            // BuildProgress.IsWorking while the build runs.
            this.HasReportResult = false;

            
            // The observer gets the total player count so progress can be measured against it.
            var reportObserver = new RangeReportBuildObserver(Workflow.Get<PlayersRepository>().PlayersCount);

            this.BuildProgress = new ProgressViewModel(reportObserver);

            var builder = new RangeReportBuilder(reportObserver);

            // Asks WPF to re-query CanExecute now that BuildProgress exists, so Build, Rebuild and
            // Stop refresh immediately.
            CommandManager.InvalidateRequerySuggested();

            this.buildCancellationTokenSource = new CancellationTokenSource();
            // Data may be null; the header then records 0 players found and HasReportResult ends
            // false.
            RangeReportResultData data = await builder.BuildReportAsync(report, this.buildCancellationTokenSource.Token);
            var reportResult = new RangeReportResult
            {
                Data = data,
                Header = new RangeReportResultHeader(
                    report,
                    data?.PlayersFound ?? 0,
                    reportObserver.PlayersProcessedWhileFinding,
                    reportObserver.LoadedPlayers,
                    reportObserver.HandsProcessed,
                    DateTime.Now)
            };

            reportObserver.OnSavingStarted();
            // Set just before the save task starts and reset after it completes, so Stop is
            // disabled only for the database write.
            this.popupIsOpened = true;

            // The save runs on a thread pool task; awaiting it resumes on the calling context, so
            // the property setters below raise notifications there.
            await Task.Factory.StartNew(() => Workflow.Get<IRangeResearchDbService>().SaveReport(reportResult));

            this.popupIsOpened = false;

            reportObserver.OnSavingCompleted();

            
            if (reportResult.Data != null)
            {
                this.HasReportResult = true;
            }
            else
            {
                this.HasReportResult = false;
            }

            // This wording differs from SetModel's for non-custom reports: it shows loaded over
            // processed players and the elapsed time, for example 1 hour 2 minutes 5 seconds as
            // "01:02:05".
            if (report.IsCustomFilterReport || report.IsCustomPopupReport)
            {
                this.BuildProgressResult = $"{reportObserver.FoundPlayers} {Properties.RangeResearch.PlayersFound}, {reportObserver.HandsProcessed} {Properties.RangeResearch.HandsProcessed}";
            }
            else
            {
                this.BuildProgressResult = $"{reportObserver.LoadedPlayers}/{reportObserver.PlayersProcessedWhileFinding} {Properties.RangeResearch.PlayersFound}, {reportObserver.ElapsedTime.ToString("hh\\:mm\\:ss")}";
            }

            // IsWorking and HasReportResult have changed, so commands are re-queried again to swap
            // Build and Rebuild availability.
            CommandManager.InvalidateRequerySuggested();

            // A new result view model replaces any previous one and is selected so the view
            // switches to it.
            this.Result = new RangeReportResultViewModel(reportResult);
            this.Result.IsSelected = true;
        }

        /// <summary>
        /// Deletes the stored report on a background task and waits for it before building. Doing
        /// it in this order means the new result is saved after the old one is gone, not removed
        /// with it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private async void RebuildReport()
        {
            if (!this.CanSave())
            {
                return;
            }

            await Task.Factory.StartNew(this.DeleteOldReport);

            await this.SaveReportToDatabase(this.GetModel().SaveEntity());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasGameType()
        {
            return this.GameType != null;
        }

        /// <summary>
        /// Copies the configured markers and puts a blank marker (Color null) first to stand for
        /// "no marker". The current selection is kept; if there is none, the blank entry is chosen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateColorMarkers()
        {
            this.AvailableColorMarkers = ConfigColorMarkers.I.ColorMarkers.ToList();
            this.AvailableColorMarkers.Insert(0, new ColorMarker { Color = null });
            this.ColorMarker = this.ColorMarker ?? this.AvailableColorMarkers.First();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePopupProfiles()
        {
            // The repository's list is assigned directly, and the change notification refreshes
            // the profile list in the view.
            this.AvailableProfiles = Workflow.Get<Repository<PopupProfile>>().ListObjects;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateAliases()
        {
            // The leading null entry lets the user pick "no alias"; Union also removes duplicate
            // aliases from the repository list.
            this.AvailableAliases = new List<PlayerAlias> { null }.Union(Workflow.GetOrThrow<Repository<PlayerAlias>>().ListObjects).ToList();
        }

        /// <summary>
        /// CanSave uses this to reject a build when the database has no built hands, unless a
        /// custom popup or filter is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool HasBuiltHands()
        {
            return DatabaseService.GetBuiltHandsCount() > 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveReport()
        {
            // base.GetModel() calls the virtual GetModel(Model), so this class's override writes
            // every field of the form into the report before it is saved.
            base.GetModel().SaveEntity();
        }

        public void OnPlayerDataLoaded()
        {
        }

        /// <summary>
        /// Every config and repository handler below ignores its argument and rebuilds the whole
        /// list from the current source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnColorMarkersChanged(ConfigColorMarkers settings)
        {
            this.UpdateColorMarkers();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGameTypesChanged(ConfigGameTypes settings)
        {
            this.AvailableGameTypes = ConfigGameTypes.I.GameTypes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfilesChanged(PopupProfile profile)
        {
            this.UpdatePopupProfiles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileRemoved(PopupProfile profile)
        {
            this.UpdatePopupProfiles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPopupProfileAdded(PopupProfile profile)
        {
            this.UpdatePopupProfiles();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasRemoved(PlayerAlias alias)
        {
            this.UpdateAliases();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasAdded(PlayerAlias alias)
        {
            this.UpdateAliases();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnAliasChanged(PlayerAlias alias)
        {
            this.UpdateAliases();
        }

        /// <summary>
        /// Only these six properties trigger a save, so view-only state such as BuildProgress,
        /// Result or IsNameInEditMode never writes the report.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnEntityChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Room" ||
                e.PropertyName == "SelectedAlias" ||
                e.PropertyName == "IsReg" ||
                e.PropertyName == "IsFish" ||
                e.PropertyName == "ColorMarker" ||
                e.PropertyName == "GameType"
                )
            {
                this.SaveReport();
            }
        }

        /// <summary>
        /// Any change inside the base stats range is saved at once, with no debounce.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnBaseStatsRangeChanged(BaseStatsRangeViewModel obj)
        {
            this.SaveReport();
        }

        /// <summary>
        /// Every property change on the expression saves the report, including changes raised while
        /// it is being verified.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnExpressionChanged(object sender, PropertyChangedEventArgs e)
        {
            this.SaveReport();
        }

        #region Commands

        /// <summary>
        /// Each read of the property builds a new RelayCommand; CanBuildReport decides when it can
        /// run.
        /// </summary>
        public ICommand BuildReportCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new RelayCommand(this.BuildReport, this.CanBuildReport);
            }
        }

        public ICommand RebuildReportCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new RelayCommand(this.RebuildReport, this.CanRebuildReport);
            }
        }

        public ICommand StopCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return new RelayCommand(this.StopFinder, this.CanStopFinder);
            }
        }

        /// <summary>
        /// Shared guard for Build and Rebuild. It rejects the build, with a message, when there are
        /// no built hands and no custom stats. A non-blank expression is verified automatically if
        /// needed and rejected if it still fails; a blank expression always passes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanSave()
        {
            if (!this.HasBuiltHands() && !this.ContainsStatsToBuild)
            {
                Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.EmptyDatabaseMsg);

                return false;
            }

            if (!string.IsNullOrWhiteSpace(this.Expression.Value))
            {
                if (!this.Expression.IsVerified)
                {
                    this.Expression.VerifyCommand.Execute(null);
                }

                if (!this.Expression.IsVerified)
                {
                    Workflow.Get<IMessageDialogService>().ShowOkDialog(Properties.RangeResearch.VerifyExpressoinMsg);

                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Build is offered only before any result exists, with a game type set and no build
        /// running; a null BuildProgress counts as not running.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanBuildReport()
        {
            if (this.HasReportResult)
            {
                return false;
            }

            if (!this.HasGameType())
            {
                return false;
            }

            return this.BuildProgress?.IsWorking != true;
        }

        /// <summary>
        /// The counterpart of CanBuildReport: it requires an existing result, with the same game
        /// type and running checks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanRebuildReport()
        {
            if (!this.HasReportResult)
            {
                return false;
            }

            if (!this.HasGameType())
            {
                return false;
            }

            if (this.BuildProgress != null)
            {
                return this.BuildProgress.IsWorking == false;
            }

            return true;
        }

        /// <summary>
        /// Signals the token that SaveReportToDatabase passed to BuildReportAsync; how the builder
        /// responds is up to the builder.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopFinder()
        {
            this.buildCancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Stop is offered only while a build is running and its result is not being saved.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanStopFinder()
        {
            return this.BuildProgress?.IsWorking == true && this.popupIsOpened == false;
        }

        /// <summary>
        /// Called on a background task by RebuildReport; it deletes the stored report by this
        /// model's Id through the service from Workflow.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteOldReport()
        {
            Workflow.Get<IRangeResearchDbService>().DeleteReport(this.Model.Id);
        }

        #endregion
    }
}
