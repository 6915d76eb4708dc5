using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Common;

namespace ClientServerCommon
{
    /// <summary>Downloads the installer of the current version and starts it.</summary>
    public static class UpdateHelper
    {
        /// <summary>
        /// Asks the vendor server (the sender registered in Workflow) for the installer's link
        /// (VersionInfo.DownloadUrl), downloads it into the temp folder and starts it.
        /// </summary>
        public static async Task DownloadAndUpdate(DownloadProgressObserver observer)
        {
            VersionInfo versionInfo = await Workflow.GetOrThrow<EncryptedMessageSender>().RequestUntilConnectedAsync(
                new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() }, null);
            Uri url = new Uri(versionInfo.DownloadUrl);
            string file = Path.Combine(Path.GetTempPath(), Path.GetFileName(url.LocalPath));

            using (var client = new WebClient())
            {
                client.DownloadProgressChanged += (s, e) => ((IProgress<int>)observer).Report(e.ProgressPercentage);
                await client.DownloadFileTaskAsync(url, file);
            }

            Process.Start(file);
        }
    }
}
