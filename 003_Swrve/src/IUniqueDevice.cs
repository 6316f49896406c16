/*
 * Platform-neutral access to device identifiers and to a cinta value kept per environment.
 */
using UnityEngine;

public interface IUniqueDevice {
  string GetId();
  string GetAdvertisingId();
  bool GetAdvertisingTrackingEnabled();
  string GetCinta(string environment);
  void SetCinta(string cinta, string environment);
}
