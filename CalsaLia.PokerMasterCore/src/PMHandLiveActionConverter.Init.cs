using System.Collections.Generic;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;

namespace CalsaLia.PokerMasterCore
{
    public partial class PMHandLiveActionConverter
    {
        /// <summary>
        /// The session service may be null: the hand then starts without a hero.
        /// </summary>
        public PMHandLiveActionConverter(PokerMasterSessionService sessionService)
        {
            _sessionService = sessionService;
            _processedMessages = new List<SCGameRoomStateChange>();
        }
    }
}
