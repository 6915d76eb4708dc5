/*
 * Plain record pairing a nickname with its hit case and filter group numbers.
 */
using System.Collections.Generic;
using ZenreVex.DataModel;

namespace ZenreVex
{
    public class PlayerHitResult
    {
        public string Nickname;

        public HitCaseOpp HitCaseOpp;

        public List<int> ListFilterGroups;

        public PlayerHitResult()
        {
        }
    }
}
