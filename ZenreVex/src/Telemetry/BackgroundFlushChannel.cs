using System;
using System.Threading.Tasks;
using Microsoft.ApplicationInsights.Channel;
using ZenreVex.Common;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// The telemetry channel (named in ApplicationInsights.config): items are buffered and sent by
    /// the in-memory channel's own background sender, and Flush only starts a bounded send in the
    /// background, so no call waits for the network or throws when it is unreachable.
    /// </summary>
    public class BackgroundFlushChannel : ITelemetryChannel
    {
        private static readonly TimeSpan SendTimeout = TimeSpan.FromSeconds(10);

        private readonly InMemoryChannel channel = new InMemoryChannel { DeveloperMode = false };

        /// <summary>
        /// Always off: developer mode would send each item at once, on the caller's thread.
        /// </summary>
        public bool? DeveloperMode
        {
            get => false;
            set { }
        }

        public string EndpointAddress
        {
            get => channel.EndpointAddress;
            set => channel.EndpointAddress = value;
        }

        public void Send(ITelemetry item)
        {
            channel.Send(item);
        }

        public void Flush()
        {
            Task.Run(() =>
            {
                try
                {
                    channel.Flush(SendTimeout);
                }
                catch (Exception ex)
                {
                    LogSessions.Main?.LogException("Telemetry flush failed", ex);
                }
            });
        }

        public void Dispose()
        {
            channel.Dispose();
        }
    }
}
