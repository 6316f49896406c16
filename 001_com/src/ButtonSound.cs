/*
 * Plays a named sound event on each click of a Button, which is taken from the same GameObject
 * when none is assigned; the listener is added in Start and removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class ButtonSound : MonoBehaviour
{
    public string Event;
    public Button Button;

    private void Start()
    {
        if (Button == null)
        {
            Button = GetComponent<Button>();
        }

        if (Button)
        {
            Button.onClick.AddListener(PlaySound);
        }
    }

    private void OnDestroy()
    {
        if (Button)
        {
            Button.onClick.RemoveListener(PlaySound);
        }
    }

    private void PlaySound()
    {
        App.Instance.Sound.Play(Event);
    }
}
