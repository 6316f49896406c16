/*
 * Saves, reloads and clears string events; Save accepts any number of event sequences in one call.
 */
using System.Collections.Generic;

public interface IEventPersistance {
  void Save(params IEnumerable<string>[] events);
  ICollection<string> Load();
  void Clear();
}
