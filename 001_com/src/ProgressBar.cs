/*
 * Fills the foreground image to a 0–1 value and tints it by sampling the gradient at that same
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour
{
	public Image BG, FG;
	public Gradient Gradient;

	public float Value
	{
		get
		{
			return FG.fillAmount;
		}
		set
		{
			FG.fillAmount = value;
			FG.color = Gradient.Evaluate(value);
		}
	}

	public ProgressBar()
	{
	}
}
