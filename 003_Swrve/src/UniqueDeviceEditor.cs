/*
 * Editor implementation that returns fixed identifier strings and keeps cinta values in memory,
 * keyed by environment.
 */
using System.Collections.Generic;
using UnityEngine;

public class UniqueDeviceEditor : IUniqueDevice {
  private Dictionary<string, string> cintaForEnvironment = new Dictionary<string, string>();
	
  public UniqueDeviceEditor() {
  }
  
  public string GetId() {
    return "UnqiueDevice::Editor::Id";
  }
  
  public string GetAdvertisingId() {
    return "UniqueDevice::Editor::AdvertisingId";
  }
  
  public bool GetAdvertisingTrackingEnabled() {
    return true;
  }
  
  public string GetCinta(string environment) {
    string cinta;
    // A value set earlier for this environment wins; an environment that was never set falls back
    // to a fixed placeholder string.
    if(cintaForEnvironment.TryGetValue(environment, out cinta)) {
      return cinta;
    }
    return "UniqueDeviceEditor::Cinta";
  }
  
  public void SetCinta(string cinta, string environment) {
    cintaForEnvironment[environment] = cinta;
  }
}
