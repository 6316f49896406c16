/*
 * Reads UTC time from the system clock through DateTime.UtcNow.
 */
using System;

public class TimeProvider : ITimeProvider {
  
  public DateTime GetUtcNow() => DateTime.UtcNow;
}
