using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ProtoBuf;

namespace ZenreVex.Common
{
    /// <summary>
    /// The versions whose first-start updates have run.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class ConfigUpdates : SingleFileObject<ConfigUpdates>
    {
        private static ConfigUpdates instance;

        [ProtoMember(1)]
        public List<string> RunnedVersions = new List<string>();

        public static ConfigUpdates I { [MethodImpl(MethodImplOptions.NoInlining)] get => instance ?? (instance = new ConfigUpdates().Load()); }

        public bool IsRunned(string version) => RunnedVersions.Contains(version);

        /// <summary>
        /// Marks the version as run and saves at once, so the update does not run again on the next start.
        /// </summary>
        public void OnRunned(string version)
        {
            if (!IsRunned(version))
                RunnedVersions.Add(version);
            Save();
        }
    }
}
