/*
 * A float interval with inclusive bounds. A range is valid only when min < max, so a zero-width
 * range fails both range-in-range checks.
 */
using System;
using UnityEngine;

[Serializable]
public class Range {

    public float min { get; set; }

    public float max { get; set; }

    public Range(float min, float max) {
        this.min = min;
        this.max = max;
    }

    public override string ToString() {
        return string.Format("[{0} - {1}]", this.min, this.max);
    }

    public void Offset(float value) {
        this.min += value;
        this.max += value;
    }

    public bool IsValid() {
        return this.min < this.max;
    }

    public float Size() {
        return this.max - this.min;
    }
    
    public bool ContainsValue(float value) {
        return value >= this.min && value <= this.max;
    }
    
    /// <summary>
    /// Example with [2 - 5]: 1 gives -1, 5 gives 0, and 6 gives 1.
    /// </summary>
    public int CompareValue(float value) {
        if (value < this.min) {
            return -1;
        }
        else if (value > this.max) {
            return 1;
        }
        else {
            return 0;
        }
    }

    /// <summary>
    /// Does not check validity; values on a bound come back unchanged.
    /// </summary>
    public float Clamp(float value) {
        if (value < this.min) {
            return this.min;
        }
        else if (value > this.max) {
            return this.max;
        }
        return value;
    }

    /// <summary>
    /// The mirror of ContainsRange: true when this range lies within the argument, with shared
    /// bounds allowed.
    /// </summary>
    public bool IsInsideRange(Range range) {
        return this.IsValid() && range.IsValid() && range.ContainsValue(this.min) && range.ContainsValue(this.max);
    }

    public bool ContainsRange(Range range) {
        return this.IsValid() && range.IsValid() && this.ContainsValue(range.min) && this.ContainsValue(range.max);
    }
}
