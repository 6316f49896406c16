/*
 * Measures elapsed game time against a duration using Time.time, and pauses by shifting the stored
 * start time rather than by counting. Start must be called to begin. A fresh or Reset timer has a
 * duration of 0, so it reports Finished and 0 completion.
 */
using UnityEngine;

public class Timer {
    private float startTime = 0;
    private float Duration = 0;

    
    public Timer() {        
    }

    /// <summary>
    /// While paused, this start time moves forward with Time.time, which keeps the elapsed time
    /// fixed at PauseTime minus startTime.
    /// </summary>
    private float StartTime {
        get {
            if (Paused) {
                return Time.time - (PauseTime - startTime);
            } else {
                return startTime;
            }
        }
    }

    // ==================================
    // Pausing

    public bool Paused { get; private set; }
    float PauseTime = 0;

    // ==================================
    // Functions

    public void Start(float duration) {
        // call to set the timer
        startTime = Time.time;
        Duration = duration;
        Paused = false;
    }

    public void Pause() {
        if (Paused) {
            return;
        }
        Paused = true;
        PauseTime = Time.time;
    }

    public void Resume() {
        if (!Paused) {
            return;
        }

        // Adjust start time, so timer resumes where it was paused
        startTime = StartTime;
        Paused = false;
    }
    
    public float GetCompletionPercentage() {
        // A zero or negative duration yields 0 here, even though Finished reports true.
        if (Duration <= 0) {
            return 0;
        }
        float time = Time.time - StartTime;
        float percentage = time/Duration;
        // Capped at 1: a duration of 4 with 6 seconds elapsed gives 1, and with 2 seconds elapsed
        // gives 0.5.
        if (percentage >= 1) {
            return 1;
        }
        return percentage;
    }
    
    public bool Finished {
        // returns true if the timer has completed
        get {
            return Time.time - StartTime >= Duration;
        }
    }

    public void Reset() {
        // resets the timer values
        startTime = 0;
        Duration = 0;
        PauseTime = 0;
        Paused = false;
    }
}
