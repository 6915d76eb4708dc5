// Stand-in for the SmartInspect logger (Gurock.SmartInspect), which no package registry serves: only the members this project calls.
using System;
using System.Text;

namespace Gurock.SmartInspect
{
    /// <summary>
    /// Text built up for Session.LogCustomContext.
    /// </summary>
    public abstract class ViewerContext : IDisposable
    {
        internal readonly StringBuilder Text = new StringBuilder();

        internal ViewerContext()
        {
        }

        internal string GetText()
        {
            return Text.ToString();
        }

        public void Dispose()
        {
            Text.Clear();
        }
    }
}
