/*
 * Collects a stream of float samples into a histogram, with a running minimum, maximum and sum,
 * and then writes these figures into an analytics parameter dictionary. Record updates every
 * statistic for each sample, AddAnalyticParameters reads them out as strings, and Reset clears
 * them for a new recording period. The constructor builds the parameter names once from a group id
 * and a name. When either is null or empty, no names are set and AddAnalyticParameters adds
 * nothing.
 */
using System.Collections.Generic;

// A helper class for recording analytic statistics, such as time taken to do macro tasks during gameplay.
public class AnalyticRecordingBucket {

  public string ParamName_num_samples;
  public string ParamName_min;
  public string ParamName_max;
  public string ParamName_average;
  public string ParamName_bucket_prefix;

  /// <summary>
  /// Upper bounds of the buckets, checked in order; with ascending values, each sample lands in the
  /// first bucket whose bound is at least the sample.
  /// </summary>
  public readonly int[] BucketSizes;

  /// <summary>
  /// One slot per bucket, plus a final overflow slot.
  /// </summary>
  private int[] recordedBuckets;
  public int[] RecordedBuckets { get { return recordedBuckets; } }

  public float Min { get; private set; }

  public float Max { get; private set; }
 
  public float Average { get; private set; }

  public int NumSamplesRecorded { get; private set; }

  public AnalyticRecordingBucket(int[] bucketSizes, string groupId = null, string name = null) {
    BucketSizes = bucketSizes;
    // The extra slot counts samples above the last bound, so sizes {10, 20, 50} give four slots.
    recordedBuckets = new int[bucketSizes.Length + 1];
    Min = float.MaxValue;

    if (!string.IsNullOrEmpty(groupId) && !string.IsNullOrEmpty(name)) {
      ParamName_num_samples = groupId + "num_samples_" + name;
      ParamName_min = groupId + "min_" + name;
      ParamName_max = groupId + "max_" + name;
      ParamName_average = groupId + "average_" + name;
      ParamName_bucket_prefix = groupId + "bucket_" + name + "_";
    }
  }

  public void Record(float value) {
    if (value < Min) {
      Min = value;
    }
    if (value > Max) {
      Max = value;
    }
    // Holds the running sum, not the mean; GetCurrentAverage and AddAnalyticParameters divide it
    // by the sample count.
    Average += value;

    int numBuckets = BucketSizes.Length;
    bool recorded = false;
    // Example with sizes {10, 20, 50}: 15 fails the bound 10, stops at index 1 and counts there,
    // while 60 passes no bound and goes to slot 3.
    for (int i = 0; i < numBuckets; ++i) {
      if (value <= BucketSizes[i]) {
        ++recordedBuckets[i];
        recorded = true;
        break;
      }
    }
    if (!recorded) {
      ++recordedBuckets[numBuckets]; // catch all for values greater than the last bucket
    }

    ++NumSamplesRecorded;
  }
  
  public float GetCurrentAverage() {
    // With no samples this is 0 / 0 in float arithmetic, which yields NaN rather than throwing.
    return Average / NumSamplesRecorded;
  }

  public void Reset() {
    NumSamplesRecorded = 0;
    Min = float.MaxValue;
    Max = 0;
    Average = 0;
    for (int i = recordedBuckets.Length - 1; i >= 0; --i) {
      recordedBuckets[i] = 0;
    }
  }

  public int GetCountForBucketIndex(int index) {
    // Valid indices run from 0 to BucketSizes.Length, the last being the overflow slot; any other
    // index yields 0.
    return (index >= 0 && index < recordedBuckets.Length) ? recordedBuckets[index] : 0;
  }

  public void AddAnalyticParameters(Dictionary<string, object> parameters) {
    if (!string.IsNullOrEmpty(ParamName_num_samples)) {
      parameters[ParamName_num_samples] = NumSamplesRecorded.ToString();
    }

    if (!string.IsNullOrEmpty(ParamName_min)) {
      parameters[ParamName_min] = Min.ToString();
    }

    if (!string.IsNullOrEmpty(ParamName_max)) {
      parameters[ParamName_max] = Max.ToString();
    }

    if (!string.IsNullOrEmpty(ParamName_average)) {
      parameters[ParamName_average] = (Average / NumSamplesRecorded).ToString();
    }

    if (!string.IsNullOrEmpty(ParamName_bucket_prefix) && RecordedBuckets != null) {
      // add bucket counts to parameters for when game ends. using percentage because the number of total samples varies
      // so it's less useful to track the raw count
      int lastBucketValue = 0;
      int numBuckets = BucketSizes.Length;
      // A float copy, so that each count divides into a fraction instead of an integer quotient
      // that truncates to 0.
      float fNumSamplesRecorded = NumSamplesRecorded;
      for (int i = 0; i < numBuckets; i++) {
        int currBucketSize = BucketSizes[i];
        int currBucketCount = recordedBuckets[i];
        // Names each bucket by its lower and upper bound, with the lower bound padded to two
        // digits, giving prefix + "00_10" and then "10_20"; a count of 3 out of 12 samples is
        // written as 0.25.
        string currBucketParamName = ParamName_bucket_prefix + lastBucketValue.ToString("00") + "_" + currBucketSize;
        parameters[currBucketParamName] = (currBucketCount / fNumSamplesRecorded).ToString();

        lastBucketValue = currBucketSize;
      }
      // handle outliers/max values greater than the last bucket
      string lastBucketParamName = ParamName_bucket_prefix + lastBucketValue.ToString("00") + "_plus";
      parameters[lastBucketParamName] = (recordedBuckets[numBuckets] / fNumSamplesRecorded).ToString();
    }
  }
}
