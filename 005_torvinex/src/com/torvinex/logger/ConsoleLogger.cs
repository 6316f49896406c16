/*
 * Writes each log entry to the console: Debug, Info and Log levels go to standard output, Warn and
 * Error go to standard error, and any other level throws.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace com.torvinex.logger
{
	public class ConsoleLogger : ILogHandler
	{
		public void Init()
	    {
		    
	    }

		public void Destroy()
	    {
		    
	    }

		public void HandleLog(int entryIndex, LogEntry entry)
	    {
			TextWriter textWriter;
			switch(entry.level)
			{
				case LogLevel.Debug:
				case LogLevel.Info:
				case LogLevel.Log:
					textWriter = Console.Out;
					break;
				case LogLevel.Warn:
				case LogLevel.Error:
					textWriter = Console.Error;
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			// Only the first Length characters of Chars are written.
			var str = entry.GetFullMessageTemp();
			textWriter.WriteLine(str.Chars, 0, str.Length);
        }
    }
}
