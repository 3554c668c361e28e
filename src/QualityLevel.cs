/*
 * Two quality levels, Low at 0 and High at 1; Count is 2.
 */
using UnityEngine;

public enum QualityLevel
    {
        Low = 0,
        High,

        Count
    }
