using System.Collections.Generic;
using TorviNex.Logger;

/// <summary>
/// Two-state multiply-with-carry generator; the same seed or State always yields the same sequence.
/// </summary>
public class SARandom
{
    /// <summary>
    /// GetFloat and GetFloatFromSeed resolve to steps of 1/10000, so results lie in 0 to 0.9999.
    /// </summary>
    protected const int accuracy = 10000;

    private int seed, seed2;

    public SARandom(params int[] state)
    {
        int count = state.Length;
        // Two or more values restore a saved State directly without the scramble step SetSeed
        // performs.
        if (count > 1)
        {
            State = state;
        }
        else if (count > 0)
        {
            SetSeed(state[0]);
        }
        else
        {
            SetSeed(1);
        }
    }

    /// <summary>
    /// Returns number between min and max
    /// </summary> 
    public float Range(float min, float max)
    {
        float range = max - min;
        return min + GetFloat() * range;
    }

    /// <summary>
    /// Returns number between min (inclusive) and max (exclusive). For example Range( 1, 3 ); could
    /// return 1 or 2
    /// </summary>
    public int Range(int min, int max)
    {
        int val = GetNext();

        int interval = max - min;
        // Uses modulo, so max must be greater than min; an interval of zero throws a division
        // error, and a negative one yields values at or below min.
        val %= interval;

        return min + val;
    }

    /// <summary>
    /// Returns true with probability. For example Chance(0.5) has 50% change to return true.
    /// </summary>
    public bool Chance(float probability)
    {
        if (probability >= 1)
        {
            return true;
        }

        if (probability <= 0)
        {
            return false;
        }


        float roll = GetFloat();
        // A roll of 0 counts as success, so the true chance is slightly above probability by at
        // most one step.
        return probability >= roll;
    }

    /// <summary>
    /// Returns float between 0 and 1. Universal.
    /// </summary>
    public float GetFloat()
    {
        float val = GetNext();
        val %= accuracy;
        return val / accuracy;
    }

    /// <summary>
    /// Adds a random direction to the value, bounded by delta.
    /// </summary>
    public float Shake(float value, float delta)
    {
        return value + Range(-delta, delta);
    }

    public T PickOne<T>(IList<T> list) where T : class {
        if (list != null) {
            int numItems = list.Count;
            if (numItems > 0) {
                return list[Range(0, numItems)];
            }
        }

        return null;
    }

    public void SetSeed(int newSeed)
    {
        if (newSeed == 0)
        {
            // Zero is mapped to 1, so seeds 0 and 1 give identical sequences.
            newSeed = 1;
        }

        seed = newSeed;
        seed2 = newSeed * 5431 + 4397;

        // Scramble the numbers just a bit so that similar seed numbers don't produce similar random patterns
        // Particularly when the seed numbers are incrementing
        GetNext();
    }

    protected virtual int GetNext()
    {
        seed = 36969 * (seed & 65535) + (seed >> 16);
        seed2 = 18000 * (seed2 & 65535) + (seed2 >> 16);
        int val = (seed << 16) + seed2;
        // Negation cannot fix int.MinValue, which stays negative and would make Range and GetFloat
        // return values below their lower bound.
        if (val < 0)
        {
            val *= -1;
        }

        return val;
    }

    public int[] State
    {
        // Returns a copy, so changing the array does not affect the generator.
        get { return new[] {seed, seed2}; }
        set
        {
            if (value.Length >= 2)
            {
                seed = value[0];
                seed2 = value[1];
            }
            else
            {
                Logger.Error(SharedErrorCodes.RAND_ERROR, "Invalid seed count");
            }
        }
    }

    public static float GetFloatFromSeed(int seed) {
        float val = GetNextFromSeed(seed);
        val %= accuracy;
        return val / accuracy;
    }

    /// <summary>
    /// Single-state variant of GetNext; the same seed always gives the same value, with no state
    /// kept.
    /// </summary>
    private static int GetNextFromSeed(int seed) {
        seed = 36969 * (seed & 65535) + (seed >> 16);
        int val = seed << 16;
        if (val < 0)
        {
            val *= -1;
        }

        return val;
    }
}
