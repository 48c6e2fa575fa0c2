using System;

/// <summary>
/// A float range; the float twin of RangeInt in Defines.cs.
/// </summary>
[Serializable]
public struct RangeFloat
{
    public float min;
    public float max;

    public RangeFloat(float min, float max)
    {
        this.min = min;
        this.max = max;
    }
}
