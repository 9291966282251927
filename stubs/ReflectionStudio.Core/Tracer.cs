// Stand-in for the host shell's error log: writes the error to standard error.
using System;

namespace ReflectionStudio.Core.Events
{
    /// <summary>
    /// Error log of the screens.
    /// </summary>
    public static class Tracer
    {
        public static void Error(string message, Exception ex)
        {
            Console.Error.WriteLine(ex.Message + Environment.NewLine + message);
        }
    }
}
