// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// A named log channel. Every call writes one line through the parent SmartInspect while the
    /// session is on (Active and the parent Enabled); otherwise the call does nothing.
    /// </summary>
    public class Session
    {
        private readonly SmartInspect parent;
        private readonly Dictionary<string, int> counters = new Dictionary<string, int>();

        public Session(SmartInspect parent, string name)
        {
            this.parent = parent;
            Name = name;
            Active = true;
        }

        /// <summary>
        /// Written on every line of this session.
        /// </summary>
        public string Name { get; set; }

        public bool Active { get; set; }

        public bool IsOn()
        {
            return Active && parent != null && parent.Enabled;
        }

        public void LogMessage(string title)
        {
            Write(Level.Message, title);
        }

        public void LogMessage(string titleFmt, params object[] args)
        {
            if (IsOn())
                Write(Level.Message, string.Format(titleFmt, args));
        }

        public void LogWarning(string title)
        {
            Write(Level.Warning, title);
        }

        public void LogError(string title)
        {
            Write(Level.Error, title);
        }

        public void LogException(string title, Exception e)
        {
            if (IsOn())
                Write(Level.Error, title + ": " + e);
        }

        public void LogString(string name, string value)
        {
            Write(Level.Message, name + " = \"" + value + "\"");
        }

        public void LogObject(string title, object instance)
        {
            if (IsOn())
                Write(Level.Message, title + " = " + (instance == null ? "null" : instance.ToString()));
        }

        public void LogStackTrace(string title, StackTrace strace)
        {
            if (IsOn())
                Write(Level.Message, title + Environment.NewLine + strace);
        }

        /// <summary>
        /// Logs the operating system, runtime, machine and process in one entry.
        /// </summary>
        public void LogSystem()
        {
            if (!IsOn())
                return;

            var text = new StringBuilder("System information");
            text.AppendLine();
            text.AppendLine("Operating system = " + Environment.OSVersion);
            text.AppendLine("64-bit operating system = " + Environment.Is64BitOperatingSystem);
            text.AppendLine("64-bit process = " + Environment.Is64BitProcess);
            text.AppendLine("CLR version = " + Environment.Version);
            text.AppendLine("Machine name = " + Environment.MachineName);
            text.AppendLine("User name = " + Environment.UserName);
            text.AppendLine("Processor count = " + Environment.ProcessorCount);
            text.AppendLine("Working set = " + Environment.WorkingSet);
            text.Append("Current directory = " + Environment.CurrentDirectory);
            Write(Level.Message, text.ToString());
        }

        public void LogCustomContext(string title, LogEntryType lt, ViewerContext ctx)
        {
            if (IsOn())
                Write(Level.Message, title + Environment.NewLine + ctx.GetText().TrimEnd());
        }

        public void EnterMethod(string methodName)
        {
            Write(Level.Message, "Enter method: " + methodName);
        }

        public void LeaveMethod(string methodName)
        {
            Write(Level.Message, "Leave method: " + methodName);
        }

        /// <summary>
        /// A command to the viewer to clear everything shown; in the text file it is one Control
        /// line, and nothing is removed.
        /// </summary>
        public void ClearAll()
        {
            Write(Level.Control, "Clear all");
        }

        /// <summary>
        /// Adds one to the named counter of this session and logs its new value.
        /// </summary>
        public void IncCounter(string name)
        {
            int value;
            lock (counters)
            {
                counters.TryGetValue(name, out value);
                counters[name] = ++value;
            }
            Write(Level.Message, "Watch " + name + " = " + value);
        }

        public void WatchDouble(string name, double value)
        {
            Write(Level.Message, "Watch " + name + " = " + value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Logs the title at the given level, for subclasses that choose the level.
        /// </summary>
        protected void LogAt(Level level, string title)
        {
            Write(level, title);
        }

        private void Write(Level level, string text)
        {
            if (IsOn())
                parent.Write(this, level, text);
        }
    }
}
