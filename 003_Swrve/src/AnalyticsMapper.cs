/*
 * Turns an event name and its parameters into a parameter dictionary.
 */
using System.Collections.Generic;

public interface AnalyticsMapper {
  Dictionary<string, object> MapEvents(string eventName, Dictionary<string, object> parameters);
}
