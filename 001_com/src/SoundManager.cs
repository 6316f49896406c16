using System.Collections.Generic;

/// <summary>
/// The game's sounds by their event names: sounds that play until stopped, and the one music track.
/// There is no audio device here, so it keeps what plays and logs it.
/// </summary>
public class SoundManager
{
    private readonly HashSet<string> playing = new HashSet<string>();

    public string Music { get; private set; }

    public void Play(string soundEvent)
    {
        if (string.IsNullOrEmpty(soundEvent))
        {
            return;
        }
        playing.Add(soundEvent);
        Logger.DebugCh("Sound", "play", soundEvent);
    }

    public void Stop(string soundEvent)
    {
        if (playing.Remove(soundEvent ?? string.Empty))
        {
            Logger.DebugCh("Sound", "stop", soundEvent);
        }
    }

    public void PlayMusic(string musicEvent)
    {
        if (musicEvent == Music)
        {
            return;
        }
        Music = musicEvent;
        Logger.DebugCh("Sound", "music", musicEvent);
    }
}
