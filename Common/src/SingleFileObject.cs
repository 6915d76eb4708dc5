using System;
using System.IO;
using Common.CompositeEvents;

namespace Common
{
    /// <summary>
    /// Settings saved with protobuf-net to a file of their own, CalsaLia\Config\&lt;name&gt;.cg under the
    /// user's application data, where the name is the type name without its "Config" prefix
    /// (ConfigDbServer is saved as DbServer.cg).
    /// </summary>
    public abstract class SingleFileObject<T> where T : SingleFileObject<T>
    {
        public string Path
        {
            get
            {
                string name = typeof(T).Name;
                if (name.StartsWith("Config", StringComparison.Ordinal))
                    name = name.Substring("Config".Length);
                return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\CalsaLia\\Config\\" + name + ".cg";
            }
        }

        /// <summary>
        /// The settings read from the file, or this object with its defaults when there is no file.
        /// </summary>
        public virtual T Load()
        {
            if (File.Exists(Path))
                return ProtoHelper.DeserializeFromFile<T>(Path);
            return (T)this;
        }

        /// <summary>
        /// Writes the file and then publishes SingletonChanged&lt;T&gt; with this object.
        /// </summary>
        public virtual void Save()
        {
            ProtoHelper.SerializeToFile(Path, (T)this);
            Workflow.EventAggregator?.GetEvent<SingletonChanged<T>>().Publish((T)this);
        }
    }
}
