using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Prism.Events;

namespace Common
{
    /// <summary>
    /// The process-wide service locator: one instance per type, registered under the type argument
    /// of RegisterInstance (the static type at the call), plus the shared event aggregator.
    /// </summary>
    public static class Workflow
    {
        private static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static IEventAggregator EventAggregator { get; set; } = new EventAggregator();

        // Kept as object so that Workflow loads where WPF's PresentationFramework does not (Mono).
        private static object mainWindow;

        public static Window MainWindow
        {
            get { return (Window)mainWindow; }
            set { mainWindow = value; }
        }

        /// <summary>
        /// Registers the instance under T, replacing an earlier one.
        /// </summary>
        public static void RegisterInstance<T>(T instance)
        {
            lock (instances)
            {
                instances[typeof(T)] = instance;
            }
        }

        /// <summary>
        /// default(T) when nothing is registered under T.
        /// </summary>
        public static T Get<T>()
        {
            lock (instances)
            {
                object instance;
                return instances.TryGetValue(typeof(T), out instance) ? (T)instance : default(T);
            }
        }

        public static T GetOrThrow<T>()
        {
            lock (instances)
            {
                object instance;
                if (!instances.TryGetValue(typeof(T), out instance) || instance == null)
                    throw new InvalidOperationException(typeof(T).FullName + " is not registered in Workflow");
                return (T)instance;
            }
        }

        public static bool IsInitialized<T>()
        {
            lock (instances)
            {
                object instance;
                return instances.TryGetValue(typeof(T), out instance) && instance != null;
            }
        }
    }
}
