/*
 * Turns Loggable calls into logstash messages. Each call goes through HandleLog. HandleLog asks
 * the settings' ILogStrategy whether the level qualifies and throttles runs of identical messages.
 * It then builds fields and passes them through SendWithStandardFields to the ILogstashSender. A
 * rolling history of recent lines is kept and attached to every send. The first logger constructed
 * becomes Instance.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using com.torvinex.logstash;

public class LogstashLogger : Loggable
{
	public com.torvinex.logstash.ILogStrategy SenderStrategy { get { return settings.SenderStrategy; } }
	
	private ILogstashSender logstashSender;
	private LogstashLoggerSettings settings;
	/// <summary>
	/// ThreadStatic gives each thread its own builder, which is created on that thread's first use,
	/// so every use must check for null first.
	/// </summary>
	[ThreadStatic]
	private static StringBuilder logStringBuilder;
    /// <summary>
    /// Holds at most LogHistoryLength formatted lines, oldest first.
    /// </summary>
    private Queue<string> logHistory = new Queue<string>();
	/// <summary>
	/// This is the repeat count at which a duplicate is sent again. It grows tenfold after each
	/// such resend and returns to 10 when a different message is sent.
	/// </summary>
	private int resendRepetitionsThreshold = 10;
	private LogMessage previouslySentToLogstash;
	/// <summary>
	/// Counts the messages in the current run of identical ones, including the first one that was
	/// sent.
	/// </summary>
	private int previouslySentNumTimesRepeated;
    
	[Obsolete("You should be using the LogstashLoggerSettings overload")]
	public LogstashLogger( string host, int port, Func<Dictionary<string, object>, string> jsonSerializer, Action<Dictionary<string, object>> extraFieldsPopulator = null )
	: this(new LogstashLoggerSettings { ExtraFieldsPopulator = extraFieldsPopulator, Host = host, Port = port, JsonSerializer = jsonSerializer })
	{
	}
	
    public LogstashLogger( LogstashLoggerSettings settings ) : this(settings, new LogstashSender(settings))
    {
		this.settings = settings;
		var logstashSender = new LogstashSender(settings);
		// Startup creates the transaction directory, re-queues any files left in it, and starts
		// the send thread if any were found.
		logstashSender.Startup();
		this.logstashSender= logstashSender;
	}

	public static LogstashLogger Instance { get; private set; }
	
	public LogstashLogger( LogstashLoggerSettings settings, ILogstashSender sender )
	{
		// Only the first logger constructed becomes Instance, and later ones leave it unchanged.
		if(Instance == null)
		{
			Instance = this;
		}
		
		this.settings = settings;
		
		this.logstashSender = sender;
	}
	
	public void Init()
	{
	}

    public void Destroy()
    {
		
    }

    public void Debug(params object[] objects)
    {
		HandleLog(LogLevel.Debug, null, objects);
    }

    public void Info(params object[] objects)
    {
		HandleLog(LogLevel.Info, null, objects);
    }

    public void Log(params object[] objects)
    {
		HandleLog(LogLevel.Log, null, objects);
    }

    public void Warn(params object[] objects)
    {
		HandleLog(LogLevel.Warn, null, objects);
    }

    public void Error(int errorCode, params object[] objects)
    {
		// Routed through ErrorCh with a null channel, so the error code reaches HandleLog.
		ErrorCh(null, errorCode, objects);
    }

    public void DebugCh(string channel, params object[] objects)
    {
		HandleLog(LogLevel.Debug, channel, objects);
    }

    public void WarnCh(string channel, params object[] objects)
    {
		HandleLog(LogLevel.Warn, channel, objects);
    }

    public void LogCh(string channel, params object[] objects)
    {
		HandleLog(LogLevel.Log, channel, objects);
    }

    public void InfoCh(string channel, params object[] objects)
    {
		HandleLog(LogLevel.Info, channel, objects);
    }

    public void ErrorCh(string channel, int errorCode, params object[] objects)
    {
		HandleLog(LogLevel.Error, channel, objects, errorCode);
    }
	
	//The processing of a log happens here, after being deposited, so you can customize in a subclass.
	protected virtual void HandleLog( LogLevel level, string channel, object[] objects, int? errorCode = null )
	{
		//initial check. ShouldSend determines if it qualifies as interesting at all.
		var currentMessage = new LogMessage {
			channel = channel,
            level = level,
            objects = objects,
            errorCode = errorCode
        };
		// Logs rejected here leave the repetition counters untouched, so filtered logs never break
		// a run of duplicates.
		bool shouldSend = settings.SenderStrategy.ShouldSendLog(settings, currentMessage);

		//second check if it's a repetition
		if (shouldSend)
		{
			if(settings.SenderStrategy.IsLogMessageDuplicate(settings, currentMessage, previouslySentToLogstash))
			{
				previouslySentNumTimesRepeated++;
				// For example, with ten identical qualifying calls, the first is sent and sets the
				// count to 1, calls 2 to 9 are suppressed, and the 10th is sent with
				// repetitions=10. The next resend then happens at the 100th call, because the
				// count keeps growing and is not reset.
				shouldSend = previouslySentNumTimesRepeated == resendRepetitionsThreshold;
				if(shouldSend)
				{
					resendRepetitionsThreshold*=10;
				}
			}
			else
			{
				// On the very first qualifying call, previouslySentToLogstash is a default
				// LogMessage with level Debug and null channel, objects and error code.
				resendRepetitionsThreshold = 10;
				previouslySentNumTimesRepeated = 1;
			}
		}

		//stringifies it
        string message = null;
        // The arguments are stringified only when the message will be sent or stored in the
        // history, so filtered logs cost no formatting.
        if (shouldSend || settings.LogHistoryLength > 0)
        {
            message = Logger.GetStringOf(objects);
        }
		//sends the message to logstash.
        if (shouldSend)
        {
            var fields = new Dictionary<string, object> {
                { "channel", channel },
                { "level", level.ToString() },
            };
            if (previouslySentNumTimesRepeated > 1)
            {
                // This field appears only on resent duplicates and holds the cumulative run count.
                fields["repetitions"] = previouslySentNumTimesRepeated;
            }

            if(settings.AutoExtractExtraParameters)
            {
                ExtractExtraParametersFromObjects(fields, objects);
            }

            SendWithStandardFields(message, fields, errorCode);
			// Only sent messages are remembered, so suppressed duplicates are always compared
			// against the last one that was sent.
			previouslySentToLogstash = currentMessage;
        }
		
		//keeps track of log history.
        if (settings.LogHistoryLength > 0)
        {
            if (logStringBuilder == null)
            {
                logStringBuilder = new StringBuilder();
            }
            // Each line is a UTC round-trip timestamp, the level, the channel (empty when null)
            // and the message, separated by tabs.
            logStringBuilder.Append(DateTime.UtcNow.ToString("O")).Append('\t').Append(level).Append('\t').Append(channel).Append('\t').Append(message);

            // This is appended after the send above, so a message's own previousLogMessages
            // contains only earlier lines.
            logHistory.Enqueue(logStringBuilder.ToString());
            // Setting Length to 0 clears the shared builder so it can be reused.
            logStringBuilder.Length = 0;
            while (logHistory.Count > settings.LogHistoryLength)
            {
                logHistory.Dequeue();
            }
        }
	}

	/// <summary>
	/// Public entry point that adds the standard fields and the history before handing off to the
	/// sender, and it can also be called directly.
	/// </summary>
	public virtual void SendWithStandardFields(string message, Dictionary<string, object> fields = null, int? errorCode = null)
	{
		if(fields == null)
		{
			fields = new Dictionary<string, object>();
		}
		
		PopulateFields(fields, errorCode);

        if (settings.LogHistoryLength > 0)
        {
            if (logStringBuilder == null)
            {
                logStringBuilder = new StringBuilder();
            }
            foreach (var historyLine in logHistory)
            {
                logStringBuilder.AppendLine(historyLine);
            }
            // The history is joined one line per entry with the newest line last, and the sender
            // later truncates it to MaxFieldLength.
            fields["previousLogMessages"] = logStringBuilder.ToString();
            logStringBuilder.Length = 0;                        
        }
		
		logstashSender.Send(message, fields);
	}

	//override to customize the standard fields sent.
	protected virtual void PopulateFields(Dictionary<string, object> fields, int? errorCode = null)
	{
		fields["clientDate"] = DateTime.Now.ToString("O");
		// clientDate is local time and clientUtcDate is UTC, both in ISO 8601 round-trip form.
		fields["clientUtcDate"] = DateTime.UtcNow.ToString("O");

		if (errorCode != null)
		{
			AddErrorCode(fields, errorCode.Value);
		}

		if (settings.ExtraFieldsPopulator != null)
		{
			// The populator runs last, so it can overwrite clientDate, clientUtcDate or errorCode.
			settings.ExtraFieldsPopulator(fields);
		}
	}

    /// <summary>
    /// Treats every argument that is a string ending in "=" as a name for the argument after it.
    /// For example, ("MyIntValue=", 10) adds MyIntValue: 10. Names count only if their text is in
    /// the intern pool, as string literals are.
    /// </summary>
    static void ExtractExtraParametersFromObjects(Dictionary<string, object> parameters, object[] objects)
    {
        for(int i=1;i<objects.Length;i++)
        {
            var parameterName = objects[i - 1] as string;
            if (!string.IsNullOrEmpty(parameterName)
                && string.IsInterned(parameterName) != null
                && parameterName[parameterName.Length - 1] == '='
                )
            {
                int lastSpace = parameterName.LastIndexOf(' ');
                if (lastSpace == -1)
                {
                    lastSpace = 0;
                }
                else
                {
                    lastSpace++;
                }
                // Only the text after the last space is kept, and the "=" is dropped. For "my
                // token=", lastSpace becomes 3 and Substring(3, 5) yields "token".
                parameterName = parameterName.Substring(lastSpace, parameterName.Length - 1 - lastSpace);

                // Existing keys such as channel and level are kept, and the first occurrence of a
                // name wins.
                if (!parameters.ContainsKey(parameterName))
                { 
                    var value = objects[i];
                    if (value is IConvertible)
                    {
                        // IConvertible values such as numbers, bools and strings are passed to the
                        // serializer as they are. Everything else, including null, becomes a
                        // string.
                        parameters[parameterName] = value;
                    }
                    else
                    {
                        parameters[parameterName] = string.Empty + value;
                    }
                }
            }
        }
    }

	public virtual void SendRaw(string message, Dictionary<string, object> fields = null)
	{
		// Skips the standard fields and the history and passes the message straight to the sender.
		logstashSender.Send(message, fields);
	}
	
	//Override if this is different in your system. Has to be string, because of indexing problems in logstash
	protected virtual void AddErrorCode(Dictionary<string, object> fields, int errorCode)
	{
		// The error code is stored as a string, for example 404 becomes "404".
		fields["errorCode"] = errorCode.ToString();
	}
	
	/// <summary>
    /// Ensure that queued sends are actually sent.
    /// </summary>
	public void Service()
	{
		// The sender restarts its background thread if that thread is not running.
		logstashSender.Service();
	}
}
