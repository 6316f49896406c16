/*
 * One captured console entry with its time, severity, channel, text and stack trace, as read by
 * LogCollator.
 */
using System;
using System.Diagnostics;

public enum ConsoleLevel
{
    Debug,
    Info,
    Warn,
    Error,
    Fatal
}

public interface IConsoleLog
{
    DateTime GetTime();

    ConsoleLevel GetLevel();

    string GetChannel();

    string GetMessage();

    StackTrace GetStackTrace();
}
