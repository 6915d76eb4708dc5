using System.Linq;
using System.Windows;
using ZenreVex.Config;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Positions of the HUD's elements over a table. An element starts at its seat's place on an
    /// ellipse around the table (HudOriginsProvider; seat 0 is the HUD menu), a stat page item at its
    /// place in the profile from there, the showdown board in the middle and a showdown seat below
    /// its seat; the shifts the user drags are kept per room, table size, seat and element
    /// (ConfigHudDeltas). Replayer HUDs keep their own shifts unless they are synchronised with the
    /// real game.
    /// </summary>
    public static class HudDeltaHelper
    {
        private const double ShowdownSeatShiftY = 0.08;
        private static readonly Point ShowdownBoardOrigin = new Point(0.4, 0.42);

        /// <summary>
        /// The element's top-left corner in pixels of a table area of the given size; placeInProfile
        /// (pixels) is a stat page item's place in its profile (StatPageItem.Bounds).
        /// </summary>
        public static Point GetPosition(HudDeltaParams hdp, Size tableAreaSize, double gapX, double gapY, Point placeInProfile = default)
        {
            var origin = GetOrigin(hdp);
            var delta = GetDelta(hdp);
            return new Point(gapX + placeInProfile.X + (origin.X + delta.X) * tableAreaSize.Width,
                gapY + placeInProfile.Y + (origin.Y + delta.Y) * tableAreaSize.Height);
        }

        public static Point GetOrigin(HudDeltaParams hdp)
        {
            if (hdp.IsShowdown && hdp.SeatNmb == 0)
                return ShowdownBoardOrigin;

            var origin = HudOriginsProvider.GetOrigin(hdp.SeatNmb, hdp.TableSize);
            return new Point(origin.X, origin.Y + (hdp.IsShowdown ? ShowdownSeatShiftY : 0));
        }

        /// <summary>The saved shift, a fraction of the table's size; (0, 0) when never moved.</summary>
        public static Point GetDelta(HudDeltaParams hdp)
        {
            lock (ConfigHudDeltas.I)
            {
                var d = Find(hdp);
                return d == null ? new Point() : new Point(d.X, d.Y);
            }
        }

        /// <summary>Adds a dragged shift (a fraction of the table's size) to the element's saved shift and saves.</summary>
        public static void AddDelta(HudDeltaParams hdp, Point delta)
        {
            var config = ConfigHudDeltas.I;
            lock (config)
            {
                var d = Find(hdp);
                if (d == null)
                {
                    d = new HudDelta { Room = hdp.Room, TableSize = hdp.TableSize, SeatNmb = hdp.SeatNmb, IdInPage = hdp.IdInPage,
                        IsShowdown = hdp.IsShowdown, IsReplayer = IsKeptApart(hdp) };
                    config.Deltas.Add(d);
                }

                d.X += delta.X;
                d.Y += delta.Y;
                config.Save();
            }
        }

        private static HudDelta Find(HudDeltaParams hdp)
        {
            var isReplayer = IsKeptApart(hdp);
            return ConfigHudDeltas.I.Deltas.FirstOrDefault(x => x.Room == hdp.Room && x.TableSize == hdp.TableSize && x.SeatNmb == hdp.SeatNmb
                && x.IdInPage == hdp.IdInPage && x.IsShowdown == hdp.IsShowdown && x.IsReplayer == isReplayer);
        }

        private static bool IsKeptApart(HudDeltaParams hdp) => hdp.IsReplayer && !ConfigReplayer.I.SynscronizeHUDWithRealGame;
    }
}
