using UnityEngine;

/// <summary>
/// Small extension methods used by the UI.
/// </summary>
public static class Extensions
{
    /// <summary>
    /// The colour 0xRRGGBB, keeping the alpha of color. Higher bits are ignored.
    /// </summary>
    public static Color FromU32(this Color color, uint rgb)
    {
        return new Color(((rgb >> 16) & 0xFF) / 255f, ((rgb >> 8) & 0xFF) / 255f, (rgb & 0xFF) / 255f, color.a);
    }
}
