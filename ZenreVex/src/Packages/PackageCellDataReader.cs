/*
 * Turns a cell's position text into a Positions flag set and reports whether any flag was set. A
 * few keywords map straight to fixed groups. Any other text is checked against each enum value's
 * name, and each name found is OR-ed into the result.
 */
#region

using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Poker;

#endregion

namespace ZenreVex.Packages;

public class PackageCellDataReader
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryReadPositions(string text, out Positions pos)
    {
        pos = 0;
        if (string.IsNullOrWhiteSpace(text))
        {
            return false;
        }
        text = text.RemoveSpaces();
        text = text.Trim();
        // Only "total" and "any" ignore case; the other keywords must match exactly.
        if (text.ToLower() == "total" || text.ToLower() == "any")
        {
            pos = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB | Positions.BB;
        }
        else if (text == "Blinds")
        {
            pos = Positions.BB | Positions.SB;
        }
        else if (text == "EP")
        {
            pos = Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP | Positions.MP1 | Positions.MP2;
        }
        else if (text == "UTG,MP")
        {
            pos = Positions.MP1 | Positions.MP2;
        }
        else
        {
            foreach (Positions position in EnumHelper.GetValues<Positions>())
            {
                string stringedPosition = position.ToString();
                // Once the remaining text is exactly one name, that name is added and the loop
                // stops.
                if (stringedPosition == text)
                {
                    pos |= position;
                    break;
                }
                if (text.EndsWith(stringedPosition))
                {
                    pos |= position;
                    // Stripping a matched trailing name lets later values match what is left; for
                    // example, "CO,BTN" loses "BTN" and leaves "CO,", which the comma check
                    // catches if CO comes later.
                    text = text.Remove(text.Length - stringedPosition.Length, stringedPosition.Length).Trim();
                }
                if (text.Contains(stringedPosition + ","))
                {
                    pos |= position;
                    text = text.Replace(stringedPosition + ",", "").Trim();
                }
            }
        }

        // If nothing matched, pos stays 0 and the method returns false.
        return pos != 0;
    }
}
