/*
 * Puts reading the current UTC time behind an interface.
 */
using System;

public interface ITimeProvider {
  DateTime GetUtcNow();
}
