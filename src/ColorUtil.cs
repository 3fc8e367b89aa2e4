/*
 * Returns a colour with its alpha replaced; the caller's colour is unchanged.
 */
using UnityEngine;

public static class ColorUtil
{
    public static Color SetAlpha(Color color, float alpha)
    {
        color.a = alpha;
        return color;
    }
}
