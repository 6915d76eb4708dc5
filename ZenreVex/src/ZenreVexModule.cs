using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using Common;
using HudBase;
using ZenreVex.Replayer;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.DataView;
using ZenreVex.Hud;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.PopupHudEditor;
using ZenreVex.RangeResearch;
using ZenreVex.Telemetry;
using Microsoft.Practices.Prism.Events;

namespace ZenreVex
{
    /// <summary>
    /// Starts the core services and modules at application startup.
    /// </summary>
    public class ZenreVexModule
    {
        public void Initialize(IEventAggregator eventAggregator = null)
        {
            LogSessions.Main.EnterMethod("ZenreVexModule.Initialize");

            Trace.Close();
            LogSessions.Main.LogMessage("Creating memory provider...");
            // The available memory is sent as a telemetry metric before the memory logger and
            // monitor start.
            Telemetric.Main.TrackMetric(TeleMetrics.AvailableMemoryMb, new MemoryProvider(LogSessions.Main).GetAvailableMemoryMb());
            LogSessions.Main.LogMessage("Memory counter created");

            Workflow.RegisterInstance(new MemoryLogger().Start());
            Workflow.RegisterInstance(new MemoryMonitor(new ImportMemoryLimitPolicy(8000), 10000, LogSessions.Main).Start());

            // Inside namespace ZenreVex, "Common" resolves to ZenreVex.Common. The global:: prefix
            // is needed to reach the top-level Common module.
            new global::Common.CommonModule().Initialize(eventAggregator);
            new Common.CommonModule().Initialize();

            new ModelModule().Initialize();

            new DatabaseModule().Initialize();
            new PopupHudEditor.EditorModule().Initialize();

            new ReplayerModule().Initialize();

            new ImportModule().Initialize();
            new DataViewModule().Initialize();

            new LicenseModule().Initialize();

            Workflow.RegisterInstance(new HudBaseController());
            new HudModule().Initialize();

            PacksProvider.CheckUserPacksIds();

            new RangeResearchModule().Init();

            // UsedPacksIds may be null. The null-conditional passes null to the log instead of
            // throwing.
            LogSessions.Main.LogString("PacksProvider.UsedPacksIds", PacksProvider.UsedPacksIds?.AggregateToStr(", "));
            Workflow.RegisterInstance<IMarkedHandsProvider>(new MarkedHandsProvider().Load());
            LogSessions.Main.LeaveMethod("ZenreVexModule.Initialize");
        }



        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OverrideMetadata()
        {
            // ShowDuration is in milliseconds. int.MaxValue, about 24.8 days, keeps tooltips open
            // until the mouse leaves.
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(ToolTip),
                new FrameworkPropertyMetadata(int.MaxValue));

            // The pack URI is the base. The relative path locates the font folder, and the part
            // after # names the family.
            FontFamily fontFamily = new FontFamily(
                new Uri("pack://application:,,,/materialgglDesign;component/", UriKind.Absolute),
                "./Resources/Roboto/#Roboto");
            // Roboto becomes the default font of the text that the controls show (TextBlock, and the
            // runs inside it). Control itself already owns this property's metadata (AddOwner), so
            // it can't be overridden there; TextElement and TextBlock own none. WPF throws if
            // metadata is overridden twice for the same type, so this method must run only once
            // per process.
            TextElement.FontFamilyProperty.OverrideMetadata(typeof(TextElement),
                new FrameworkPropertyMetadata(fontFamily));
            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(TextBlock),
                new FrameworkPropertyMetadata(fontFamily));

            TextBlock.FontFamilyProperty.OverrideMetadata(typeof(DataGrid),
                new FrameworkPropertyMetadata(fontFamily));
        }
    }
}
