/*
 * Writes each message, prefixed with the logger's name, to System.Diagnostics.Trace: Info as
 * information and every other method as an error. GetVLogger returns a new instance on each call.
 */
using System.Diagnostics;

namespace MineRo.Logging
{
    public class VLogger
    {
        private readonly string _name;

        private VLogger(string name)
        {
            _name = name;
        }

        public static VLogger GetVLogger(string name)
        {
            return new VLogger(name);
        }

        public void Info(string msg)
        {
            Trace.TraceInformation(_name + ": " + msg);
        }

        public void Severe(string msg)
        {
            Trace.TraceError(_name + ": " + msg);
        }

        public void Log(Level level, string msg)
        {
            // The level's name goes into the text, but the trace entry is an error whatever the
            // level is.
            Trace.TraceError(_name + ": " + level + " " + msg);
        }

        public void SaveError(string title, string msg)
        {
            Trace.TraceError(_name + ": " + title + " " + msg);
        }
    }
}
