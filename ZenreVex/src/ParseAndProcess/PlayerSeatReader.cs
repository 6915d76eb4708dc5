#region Using Directives

using System;

using ZenreVex.ParseAndProcess.Parsers;

#endregion

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// PlayerSeatReader.
    /// </summary>
    /// <seealso cref="IPlayerSeatReader" />
    public class PlayerSeatReader : IPlayerSeatReader
    {
        #region IPlayerSeatReader Members

        /// <summary>
        /// Reads the player on seat.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <param name="readStacksize">if set to <c>true</c> [read stacksize].</param>
        /// <returns>Parsed player data.</returns>
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
        {
            // Fields are read in order from the advancing reader. The nickname ends at the last
            // '(' so a parenthesis inside the name stays part of it, and TrimEnd drops the
            // trailing space.
            PlayerParsedData player = new PlayerParsedData
            {
                SeatNmb = reader.Skip(5)
                    .ReadInt().Value,
                Nickname = reader.Skip(2)
                    .ReadUntil(reader.Stroke.LastIndexOf('('))
                    .TrimEnd()
            };

            if (readStacksize)
            {
                // Skip(1) steps over the '(' where the nickname read stopped.
                player.Stacksize = reader.Skip(1)
                    .ReadDouble();
            }

            return player;
        }

        #endregion
    }
}
