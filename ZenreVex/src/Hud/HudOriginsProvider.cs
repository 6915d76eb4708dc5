/*
 * Places each seat's HUD on an ellipse around the table and returns its position as fractions of
 * the width and height. GetOrigin gets the seat's angle from GetAngle and then turns that angle
 * into X and Y.
 */
namespace ZenreVex.Hud
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Windows;

  public class HudOriginsProvider
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Point GetOrigin(int seatNmb, int tableSize)
    {
      var res = new Point();

      if (seatNmb == 0)
      {
        return new Point(0.607940446650124, 0.051457975986277875);
      }

      #region x

      var a = 1.0; // horizontal diameter
      var b = 0.68; // vertical diameter

      var e = Math.Sqrt((1 - Math.Pow(b / a, 2))); // "эксцентриситет"

      // Seat 1 gives an angle of 90, so cos≈0, sin≈1 and r1=0.68, which puts it at X=0.45 and Y=0,
      // the top middle.
      var angle = 90 - GetAngle(seatNmb, tableSize);
      var cosAngle = Math.Cos(6.28 * angle / 360);
      var sinAngle = Math.Sin(6.28 * angle / 360);

      var r1 = b / (Math.Sqrt(1 - Math.Pow(e, 2) * Math.Pow(cosAngle, 2)));
      res.X = (r1 * cosAngle + a) / 2 * 0.9;

      #endregion

      #region y

      res.Y = (1 - (r1 * sinAngle + b) / 2 * a / b) * 0.8;

      #endregion

      return res;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static double GetAngle(int seat, int tableSize)
    {
      // This is integer division, so with 6 seats each step is 60 degrees, and a tableSize of 0
      // throws.
      return 360 / tableSize * (seat - 1);
    }
  }
}
