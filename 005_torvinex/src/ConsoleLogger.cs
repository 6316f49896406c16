/*
 * Writes each log call as one console line made of an "HH:mm:ss.fff" timestamp, a one-letter level
 * tag, the channel in upper case (or an empty column) and the arguments joined by
 * Logger.GetStringOf. Log, Debug and Info go to standard output. Warn, Error and Fatal go to
 * standard error, and the Error variants also print the current stack trace.
 */
using System;

public class ConsoleLogger : Loggable
{

    public ConsoleLogger()
    {

    }

    public void Init()
    {

    }

    public void Destroy()
    {

    }

    public void Log(params object[] objects)
    {
        // The double tab leaves the channel column empty, so lines without a channel keep the same
        // columns as the channel variants.
        Console.WriteLine(GetTimestamp() + " L\t\t" + Logger.GetStringOf(objects));
    }

    public void Debug(params object[] objects)
    {
        Console.WriteLine(GetTimestamp() + " D\t\t" + Logger.GetStringOf(objects));
    }

    public void Warn(params object[] objects)
    {
        Console.Error.WriteLine(GetTimestamp() + " W\t\t" + Logger.GetStringOf(objects));
    }

    public void Info(params object[] objects)
    {
        Console.WriteLine(GetTimestamp() + " I\t\t" + Logger.GetStringOf(objects));
    }

	public void Error(int errorCode, params object[] objects)
	{
		Console.Error.WriteLine(GetTimestamp() + " E\t\t" + Logger.GetStringOf(objects));
		// Environment.StackTrace is captured here, so its top frames belong to this logger and not
		// to the caller.
		Console.Error.WriteLine(Environment.StackTrace);		
	}

	public void LogCh(string channel, params object[] objects)
	{
		// channel must not be null, because ToUpper is called on it in every channel variant.
		Console.WriteLine(GetTimestamp() + " L\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
	}

	public void DebugCh(string channel, params object[] objects)
	{
		Console.WriteLine(GetTimestamp() + " D\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
	}

	public void InfoCh(string channel, params object[] objects)
	{
		Console.WriteLine(GetTimestamp() + " I\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
	}

	public void WarnCh(string channel, params object[] objects)
	{
		Console.Error.WriteLine(GetTimestamp() + " W\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
	}

	public void ErrorCh(string channel, int errorCode, params object[] objects)
	{
		Console.Error.WriteLine(GetTimestamp() + " E\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
		Console.Error.WriteLine(Environment.StackTrace);
	}

	public void FatalCh(string channel, int errorCode, params object[] objects)
	{
		Console.Error.WriteLine(GetTimestamp() + " F\t" + channel.ToUpper() + "\t" + Logger.GetStringOf(objects));
			
	}

	private static string GetTimestamp()
	{
		// Local time with millisecond precision and no date, e.g. 14:03:07.125.
		return System.DateTime.Now.ToString("HH:mm:ss.fff");
	}
}
