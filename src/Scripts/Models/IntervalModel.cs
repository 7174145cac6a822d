/*
 * Integer range with random picks and linear stepping from Min to Max.
 */
using System;
using UnityEngine;

namespace Scripts.Models
{
    [Serializable]
    public class IntervalModel
    {
        public int Min;
        public int Max;

        public IntervalModel() { }

        public IntervalModel(int min, int max) {
            Min = min;
            Max = max;
        }

        public int GetRandom() {
            // Unity's integer Random.Range excludes Max, so Min equal to Max returns Min.
            return UnityEngine.Random.Range(Min, Max);
        }

        public int GetRandom(float multiplier) {
            int result = UnityEngine.Random.Range(Min, Max);
            return Mathf.CeilToInt(result * multiplier);
        }

        public int GetValue(int currentStep, int scale, float multiplier) {
            // The 1f factor forces float division. For example, Min 10, Max 20, scale 4, step 2
            // gives 15, and a multiplier of 1.5 turns that into 22.5, which rounds up to 23.
            float result = Min + currentStep * ((Max - Min) / (1f * scale));
            // Steps beyond scale are capped at Max.
            result = Mathf.Min(Max, result);
            return Mathf.CeilToInt(result * multiplier);
        }

    }
}
