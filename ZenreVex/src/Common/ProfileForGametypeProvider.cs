using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.Common
{
    public class ProfileForGametypeProvider : IProfileForGametypeProvider
    {
        /// <summary>
        /// Only HudProfile and PopupProfile have ids on the game type. Any other T, a null game
        /// type or an invalid id falls back to the first stored entity, or 0 when none is stored.
        /// </summary>
        public int GetProfileId<T>(GameTypeOption gameType) where T : MultiEntity
        {
            int id = typeof(T) == typeof(HudProfile) ? gameType?.HudProfileId ?? 0
                : typeof(T) == typeof(PopupProfile) ? gameType?.PopupProfileId ?? 0
                : 0;
            // A deleted profile falls back like a missing one.
            if (id.IsValidEntityId<T>())
                return id;
            return Workflow.Get<Repository<T>>()?.ListObjects.FirstOrDefault()?.Id ?? 0;
        }
    }
}
