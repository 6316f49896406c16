/*
 * Starts the music event chosen in the inspector when the object starts.
 */
using UnityEngine;

public class MusicPlay : MonoBehaviour
{
	[SerializeField]
	private string MusicEvent;

			//initial setup
	void Start()
	{
		App.Instance.Sound.PlayMusic(MusicEvent);
	}
}
