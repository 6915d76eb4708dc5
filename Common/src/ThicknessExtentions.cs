/*
 * Arithmetic on WPF Thickness values, each method returning a new Thickness built from the four
 * sides of the input. Shift adds per-side deltas, Divide and Multiply scale each side, and
 * IsPositive checks the signs of the sides.
 */
using System.Runtime.CompilerServices;
using System.Windows;

namespace Common
{
  public static class ThicknessExtentions
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thickness Shift(this Thickness thick, double deltaLeft, double deltaTop = 0, double deltaRight = 0,
      double deltaBottom = 0)
    {
      // The defaulted deltas of zero let a call such as Shift(5) move only the left side.
      return new Thickness(thick.Left + deltaLeft,
        thick.Top + deltaTop,
        thick.Right + deltaRight,
        thick.Bottom + deltaBottom);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thickness Shift(this Thickness thick, Thickness deltaThick)
    {
      return new Thickness(thick.Left + deltaThick.Left,
        thick.Top + deltaThick.Top,
        thick.Right + deltaThick.Right,
        thick.Bottom + deltaThick.Bottom);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thickness Divide(this Thickness thick, double leftDenominator, double topDenominator = 1,
      double rightDenominator = 1, double bottomDenominator = 1)
    {
      // Denominators default to 1, leaving those sides unchanged; a zero denominator gives an
      // infinite or NaN side under double division rather than an exception.
      return new Thickness(thick.Left / leftDenominator,
        thick.Top / topDenominator,
        thick.Right / rightDenominator,
        thick.Bottom / bottomDenominator);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsPositive(this Thickness thick)
    {
      // Zero counts as positive here, so a Thickness of all zeros returns true.
      return thick.Left >= 0 && thick.Right >= 0 && thick.Top >= 0 && thick.Bottom >= 0;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thickness Multiply(this Thickness thick, double left, double top, double right, double bottom)
    {
      return new Thickness(thick.Left * left,
        thick.Top * top,
        thick.Right * right,
        thick.Bottom * bottom);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Thickness Multiply(this Thickness thick, double value)
    {
      return new Thickness(thick.Left * value,
        thick.Top * value,
        thick.Right * value,
        thick.Bottom * value);
    }
  }
}
