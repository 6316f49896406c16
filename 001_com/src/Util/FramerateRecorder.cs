/*
 * Counts each frame under its rounded instantaneous frame rate in a 100-slot histogram. On
 * request, the histogram is summarized into total frames, modal rate, percentile rates and the
 * percentage of frames in fixed rate bands. Reset empties it for a new recording.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Util
{
    public class FramerateRecorder : MonoBehaviour
    {
        /// <summary>
        /// The index is a frame rate in fps from 0 to 99, and the value is the number of frames
        /// seen at that rate.
        /// </summary>
        private readonly int[] frameRateCount = new int[100];

        // Typical frame rate values for typical devices, used to cluster data
        private static readonly int[] percentiles = new[] {1, 10, 25, 50, 75, 90, 99};
        /// <summary>
        /// Consecutive boundaries form bands that end one below the next boundary: 0–2, 3–7, and so
        /// on up to 63–98. Slot 99 therefore falls in no band.
        /// </summary>
        private static readonly int[] bucketBoundaries = new[] {0, 3, 8, 13, 18, 23, 28, 33, 38, 43, 48, 53, 58, 63, 99};

        public void Reset()
        {
            System.Array.Clear(frameRateCount, 0, frameRateCount.Length);
        }

        private void Update()
        {
            var frameLengthS = Time.unscaledDeltaTime;
            // Zero-length frames are skipped to avoid dividing by zero.
            if (frameLengthS > 0)
            {
                // because it gets read on a per second granularity, convert all the counts to that
                var frameRate = Mathf.RoundToInt(1.0f / frameLengthS);

                // Rates of 100 fps or more are not recorded; a 5 ms frame, which gives 200, is one
                // example.
                if (frameRate < frameRateCount.Length)
                {
                    frameRateCount[frameRate]++;
                }
            }
        }

        public Dictionary<string, object> GetStats(Dictionary<string, object> stats = null)
        {
            if (stats == null)
            {
                stats = new Dictionary<string, object>();
            }

            var totalFrames = frameRateCount.Sum();
            stats["total_frames"] = totalFrames;

            // Ties keep the lower rate, because only a strictly greater count replaces the mode.
            // The mode stays at -1 when nothing was recorded.
            var modalRate = -1;
            var modalCount = 0;

            var rangeStart = 0;
            var currPercentile = 0;
            for (var i = 0; i < frameRateCount.Length; ++i)
            {
                // find the mode
                var count = frameRateCount[i];
                if (count > modalCount)
                {
                    modalCount = count;
                    modalRate = i;
                }

                // find the percentiles
                // assuming percentiles are given in increasing order
                while (count > 0 && currPercentile < percentiles.Length)
                {
                    // The percentile becomes a frame position in the cumulative counts. With 200
                    // frames, the 50th percentile is frame 100, reported as the rate whose range
                    // [rangeStart, rangeStart + count) contains 100. One rate can answer several
                    // percentiles.
                    var frame = percentiles[currPercentile] * totalFrames / 100;
                    if (frame < rangeStart || frame >= rangeStart + count)
                    {
                        break;
                    }

                    stats[$"percentile_{percentiles[currPercentile]}_fps"] = i;
                    currPercentile++;
                }

                rangeStart += count;
            }

            // add bucketized view of framerate count
            if (totalFrames > 0)
            {
                for (var bucket = 1; bucket < bucketBoundaries.Length; ++bucket)
                {
                    var start = bucketBoundaries[bucket - 1];
                    var end = bucketBoundaries[bucket] - 1;

                    var bucketCount = 0;
                    for (var i = start; i <= end; ++i)
                    {
                        bucketCount += frameRateCount[i];
                    }

                    // Integer percentages truncate, so the bands can add up to less than 100.
                    stats[$"fps_{start}_to_{end}_percent"] = bucketCount * 100 / totalFrames;
                }
            }

            stats["modal_framerate"] = modalRate;
            return stats;
        }
    }
}
