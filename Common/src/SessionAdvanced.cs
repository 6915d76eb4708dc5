using System;
using System.Collections.Generic;
using Gurock.SmartInspect;

namespace Common
{
    /// <summary>
    /// A SmartInspect session that logs exceptions at a chosen level and can log an exception only
    /// the first time its key is met.
    /// </summary>
    public class SessionAdvanced : Session
    {
        private readonly HashSet<string> uniqueKeys = new HashSet<string>();

        public SessionAdvanced(SmartInspect parent, string name) : base(parent, name)
        {
        }

        public void LogException(string title, Exception e, Level level = Level.Error)
        {
            if (IsOn())
                LogAt(level, title + ": " + e);
        }

        /// <summary>
        /// Logs the exception once per key for the life of this session; without a key the title
        /// is the key. Later exceptions under a key already met are dropped.
        /// </summary>
        public void LogExceptionUnique(string title, Exception e, string key = null, Level level = Level.Error)
        {
            lock (uniqueKeys)
            {
                if (!uniqueKeys.Add(key ?? title ?? string.Empty))
                    return;
            }
            LogException(title, e, level);
        }
    }
}
