using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Entities;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The HUD's window: transparent, borderless, owned by the table window (so it stays above the
    /// table and goes with it), laid over the table's client area and following it when the table
    /// moves or is resized. Runs on the UI thread. Redraws of a hand that is still being played are
    /// gathered for a moment; a finished hand is redrawn at once.
    /// </summary>
    public class TableHudViewManager : IDisposable
    {
        private static readonly TimeSpan FollowInterval = TimeSpan.FromMilliseconds(250);
        private static readonly TimeSpan RedrawDelay = TimeSpan.FromMilliseconds(100);

        private Window _window;
        private DispatcherTimer _followTimer;
        private DispatcherTimer _redrawTimer;
        private HudViewLogical _hudViewLogical;
        private HudData _hudData;
        private SessionAdvanced _log;
        private Rect? _lastArea;

        public void Create(HudViewLogical hudViewLogical, HudData hudData, SessionAdvanced log)
        {
            _log = log;
            _window = new Window
            {
                WindowStyle = WindowStyle.None,
                AllowsTransparency = true,
                Background = Brushes.Transparent,
                ShowInTaskbar = false,
                ShowActivated = false,
                ResizeMode = ResizeMode.NoResize,
                Title = "HUD " + hudData.Hand.TableName
            };
            new WindowInteropHelper(_window).Owner = hudData.TableHwnd;
            _redrawTimer = new DispatcherTimer(RedrawDelay, DispatcherPriority.Render, (s, e) => Redraw(), _window.Dispatcher);
            _followTimer = new DispatcherTimer(FollowInterval, DispatcherPriority.Background, (s, e) => FollowTable(), _window.Dispatcher);

            SetView(hudViewLogical, hudData);
            FollowTable();
            _window.Show();
            _followTimer.Start();
            _log.LogMessage($"HUD window created over table {hudData.TableHwnd}");
        }

        public void OnNewHandReceived(HudViewLogical hudViewLogical, HudData hudData, Func<bool> isHandIncomplete)
        {
            if (_window == null)
                return;
            SetView(hudViewLogical, hudData);
            _lastArea = null;
            FollowTable();
        }

        public void OnHandUpdate(Func<bool> isHandIncomplete)
        {
            if (_window == null || _hudViewLogical == null)
                return;

            if (isHandIncomplete())
            {
                if (!_redrawTimer.IsEnabled)
                    _redrawTimer.Start();
            }
            else
            {
                Redraw();
            }
        }

        private void SetView(HudViewLogical hudViewLogical, HudData hudData)
        {
            _redrawTimer.Stop();
            _hudViewLogical = hudViewLogical;
            _hudData = hudData;
            _window.Content = ManualTreeHelper.BuildVisualTree(null, hudViewLogical);
        }

        private void Redraw()
        {
            _redrawTimer.Stop();
            if (_window != null)
                ManualTreeHelper.UpdateVisualTree(_hudViewLogical, null);
        }

        /// <summary>
        /// Lays the window over the table's client area; hidden while the table has none (minimised
        /// or closed). A new size moves the HUD's elements to their places on it.
        /// </summary>
        private void FollowTable()
        {
            try
            {
                var area = _hudData.TableHudManager.GetTableClientArea();
                if (area == null || area.Value.Width < 1 || area.Value.Height < 1)
                {
                    _window.Visibility = Visibility.Hidden;
                    return;
                }

                var hudArea = HudScaleHelper.GetHudTableArea(area.Value);
                var rect = hudArea.PrescaledClientArea;
                _window.Left = rect.Left;
                _window.Top = rect.Top;
                _window.Width = rect.Width;
                _window.Height = rect.Height;
                if (_lastArea != null && _lastArea.Value.Size != area.Value.Size)
                    _hudViewLogical.OnTableSizeChanged(hudArea);
                _lastArea = area;
                _window.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                _log.LogExceptionUnique("in TableHudViewManager.FollowTable", ex);
            }
        }

        public void Dispose()
        {
            _followTimer?.Stop();
            _redrawTimer?.Stop();
            _window?.Close();
            _window = null;
        }
    }
}
