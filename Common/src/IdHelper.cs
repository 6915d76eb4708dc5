using System;
using System.Collections.Generic;

namespace Common
{
    public static class IdHelper
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// A random positive short id that is not among the given ones (0 stays free for "none").
        /// </summary>
        public static short GenerateUniqueShortId(ICollection<short> existingIds)
        {
            lock (random)
            {
                short id;
                do
                {
                    id = (short)random.Next(1, short.MaxValue + 1);
                }
                while (existingIds.Contains(id));

                return id;
            }
        }
    }
}
