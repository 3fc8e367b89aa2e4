using UnityEngine;

/// <summary>
/// Easing curves over t from 0 to 1, and small number helpers.
/// </summary>
public static class NumUtil
{
    /// <summary>
    /// Eases out: fast at the start, slow at the end.
    /// </summary>
    public static float Sinerp(float t)
    {
        return Mathf.Sin(t * Mathf.PI / 2);
    }

    /// <summary>
    /// Eases in: slow at the start, fast at the end.
    /// </summary>
    public static float Coserp(float t)
    {
        return 1 - Mathf.Cos(t * Mathf.PI / 2);
    }

    /// <summary>
    /// Eases in and out.
    /// </summary>
    public static float Hermite(float t)
    {
        return t * t * (3 - 2 * t);
    }

    public static float Clamped(float value, float min, float max)
    {
        return Mathf.Clamp(value, min, max);
    }

    /// <summary>
    /// The value, or fallback where the value is 0, so that it can divide.
    /// </summary>
    public static float ZeroSafe(float value, float fallback)
    {
        return value == 0 ? fallback : value;
    }
}
