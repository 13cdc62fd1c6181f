using UnityEngine;

internal static class CyclistTypeMethods
{
    /// <summary>
    /// Converts cyclist type enum to int value.
    /// </summary>
    /// <returns>The integer value corresponding to the cyclist type.</returns>
    /// <param name="type">Cyclist Type.</param>
    public static int ToInt(this CyclistType type)
    {
        // Zero-based: an enum value of 1 becomes 0, 0 becomes -1.
        return (int)type - 1;
    }
}
