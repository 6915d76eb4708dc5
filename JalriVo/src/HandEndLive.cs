/*
 * Data-free live action marking hand end; Clone returns a new instance.
 */
namespace JalriVo
{
    public class HandEndLive : ILiveAction
    {
        public ILiveAction Clone()
        {
            return new HandEndLive();
        }
    }
}
