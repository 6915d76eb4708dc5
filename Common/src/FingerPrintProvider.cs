using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// Identifies the machine (and user) by a hash of facts the framework gives on every host:
    /// the same on each run, not revealing the facts themselves.
    /// </summary>
    public class FingerPrintProvider
    {
        /// <summary>
        /// 32 hex digits.
        /// </summary>
        public string GetFingerPrint()
        {
            string facts = string.Join("|",
                Environment.MachineName,
                Environment.UserName,
                Environment.OSVersion.Platform,
                Environment.Is64BitOperatingSystem,
                Environment.ProcessorCount);

            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(facts));
                return BitConverter.ToString(hash, 0, 16).Replace("-", string.Empty);
            }
        }
    }
}
