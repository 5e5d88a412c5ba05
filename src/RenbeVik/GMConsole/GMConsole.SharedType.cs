/*
 * Log levels, combinable output-field flags and display filters shared by the console.
 */
using System;

namespace RenbeVik.GMConsole
{
    public enum LogType
    {
        Debug,
        Info,
        Warn,
        Error,
        Fatal
    }
}

namespace RenbeVik.GMConsole
{
    /// <summary>
    /// Each member is a separate bit, so Sender | Type equals 5; no member stands for zero.
    /// </summary>
    [Flags]
    public enum LogFormat
    {
        Sender = 1 << 0,
        DateTime = 1 << 1,
        Type = 1 << 2
    }
}

namespace RenbeVik.GMConsole
{
    public enum LogInfoFilter
    {
        VERBOSE,
        INFO,
        WARNING,
        ERROR,
        EXCEPTION
    }
}
