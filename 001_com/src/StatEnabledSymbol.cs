/*
 * Shows or hides Target by comparing a global profile stat with Amount using the chosen
 * comparison. The check runs once in Awake, so later changes to the stat take effect only when
 * CheckTest is called again.
 */
using UnityEngine;
using com.torvinex.pangolin.config;
using com.torvinex.unityui;

public class StatEnabledSymbol : MonoBehaviour
{
	[UISymbolField] public StatType Stat;
	[UISymbolField] public EqualityType Equality;
	[UISymbolField] public float Amount;

	public GameObject Target; 

	public void Awake()
	{
		CheckTest();
	}

	public void CheckTest()
	{
		long val = App.Instance.Profile.Stats.Get(Stat, StatScopeType.Global);
		bool active = false;

		// Example: a stat of 3 with GreaterThanOrEqual and Amount 3 shows the target; a comparison
		// not listed here leaves it hidden.
		switch(Equality)
		{
			case EqualityType.EqualTo:          active = val == Amount;  break;
			case EqualityType.LessThan:         active = val < Amount;   break;
			case EqualityType.GreaterThan:      active = val > Amount;   break;
			case EqualityType.LessThanOrEqual:  active = val <= Amount;  break;
			case EqualityType.GreaterThanOrEqual: active = val >= Amount; break;
			case EqualityType.NotEqual:         active = val != Amount;  break;
		}

		Target.SetActive(active);
	}
}
