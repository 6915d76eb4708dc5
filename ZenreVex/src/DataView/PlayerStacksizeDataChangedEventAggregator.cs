/*
 * Routes one player's stack-size changes in one room to subscribers, using the same fixed key
 * parts (0 and a null game type) in Subscribe and OnStacksizeDataChanged.
 */
using System;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    public class PlayerStacksizeDataChangedEventAggregator: PlayerDataEventAggregator<PlayerInHand>
    {
        public void Subscribe(NicknameRoom player, Action<PlayerInHand> action)
        {
            this.Subscribe(0, player, (GameType)null, action);
        }

        public void OnStacksizeDataChanged(PlayerInHand playerInHand, Rooms room)
        {
            OnDataChanged(playerInHand.Nickname.ToNicknameRoom(room), 0, (GameType)null, playerInHand);
        }
    }
}
