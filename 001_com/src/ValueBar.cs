/*
 * Polls a value getter and a gradient index getter every frame and tweens the fill image to the
 * value over 0.45 s. Frames where neither value changed since the last refresh are skipped.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ValueBar : MonoBehaviour
{
	public Func<float> ValueGetter { get; private set; }
    public Func<int> GradientGetter { get; private set; }

    public Image FillImage;
    public Gradient[] ColorGradients;

    /// <summary>
    /// Starting at -1 means the first poll normally counts as a change.
    /// </summary>
    private float LastValue = -1;
    private int LastGradient = -1;

	public void SetValueGetter(Func<float> valueGetter)
	{
		ValueGetter = valueGetter;
        // Once both getters are set, the bar is drawn at once. The cached values are not updated
        // here, so the next Update tweens once more.
        if (ValueGetter != null && GradientGetter != null)
    		Refresh(ValueGetter(), GradientGetter());
    }

	internal void SetGradientSetter(Func<int> gradientGetter)
	{
		GradientGetter = gradientGetter;
        if (ValueGetter != null && GradientGetter != null)
            Refresh(ValueGetter(), GradientGetter());
	}

    void Update()
    {
        Refresh();
    }

    public void Refresh(bool checkLast = true)
    {
        if (ValueGetter == null || GradientGetter == null) return;

        var value = ValueGetter();
        var gradient = GradientGetter();
        // Passing checkLast as false forces the tween even when nothing changed.
        if (checkLast && value == LastValue && gradient == LastGradient) return;

        Refresh(value, gradient);

        LastValue = value;
        LastGradient = gradient;
	}

    void Refresh(float value, int gradient)
    {
        FillImage.DOFillAmount(value, .45f);
    }
}
