/*
 * Activates the objects of the group whose name matches and deactivates those of every other
 * group; a null groups array does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class NamedEnableGroup
{
	public string Name;
	public GameObject[] GameObjects;

	public static void Setup(NamedEnableGroup[] groups, string groupName)
	{
		if (groups != null) {
			foreach (var group in groups) {
				GameObjectUtils.SetAllActive (group.Name == groupName, group.GameObjects);
			}
		}
	}
}
