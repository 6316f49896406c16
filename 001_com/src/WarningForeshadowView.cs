/*
 * Moves a warning overlay through None, Warning, Lazer, Imminent and Done by comparing the model's
 * runner distance with the foreshadow runner distance on each tick. It toggles the warning and
 * laser objects, and plays a sound on entering Warning and on entering Imminent.
 */
using UnityEngine;

public class WarningForeshadowView : ForeshadowView
{
	public enum WarningState
	{
		None = 0,
		Warning = 1,
		Lazer = 2,
		Imminent = 3,
		Done = 4
	}

	public GameObject WarningRoot;

	public GameObject LazerRoot;

	public float MaxDistance = 900000f;

	public WarningState State { get; private set; }

	/// <summary>
	/// State already starts as None, so SetState(None) returns early. Both roots are therefore
	/// switched off explicitly.
	/// </summary>
	protected override void Start()
	{
		base.Start();
		SetState(WarningState.None);
		WarningRoot.SetActive(false);
		LazerRoot.SetActive(false);
	}

	public void SetState(WarningState state)
	{
		if (State == state)
		{
			return;
		}
		State = state;
		switch (State)
		{
		default:
			return;
		case WarningState.Warning:
			WarningRoot.SetActive(true);
			LazerRoot.SetActive(false);
			App.Instance.Sound.Play("alert");
			UpdateSprite();
			break;
		case WarningState.Lazer:
			WarningRoot.SetActive(true);
			LazerRoot.SetActive(true);
			break;
		case WarningState.Imminent:
			WarningRoot.SetActive(false);
			LazerRoot.SetActive(true);
			App.Instance.Sound.Play("Rocket");
			break;
		case WarningState.Done:
			WarningRoot.SetActive(false);
			LazerRoot.SetActive(false);
			break;
		}
	}

	public override void Tick(float deltaTime)
	{
		base.Tick(deltaTime);
		// With foreshadow distance 100 and lockOffset 50, a runner distance of 200 gives Warning,
		// 120 gives Lazer, 60 gives Imminent and 0 gives Done. At MaxDistance or beyond, the state
		// stays unchanged.
		if (Model.Runner.Distance >= Model.ForeshadowRunner.Distance + Model.Definition.lockOffset)
		{
			if (Model.Runner.Distance < MaxDistance)
			{
				SetState(WarningState.Warning);
			}
		}
		else if (Model.Runner.Distance >= Model.ForeshadowRunner.Distance)
		{
			SetState(WarningState.Lazer);
		}
		else if (Model.Runner.Distance > 0f)
		{
			SetState(WarningState.Imminent);
		}
		else
		{
			SetState(WarningState.Done);
		}
	}
}
