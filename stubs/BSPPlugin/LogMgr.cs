// Stand-in for the host platform's log manager: writes each entry as a line to standard error.
using System;

namespace BrateVex.Pub.Log
{
    public class LogMgr
    {
        public void LogException(Exception ex) => Console.Error.WriteLine(ex.ToString());

        public void LogMessage(string message) => Console.Error.WriteLine(message);

        public void LogMessage(object[] parts) => Console.Error.WriteLine(string.Concat(parts));
    }
}
