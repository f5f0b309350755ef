namespace MelveRo.NonUI_Classes;

/// <summary>
/// Computes the <see cref="ExpiryZone"/> presentation group for a batch from its
/// days-remaining value. Colour language: green = healthy, amber = act soon,
/// red = act now.
/// </summary>
public static class ExpiryZoneVisuals
{
    /// <summary>Maps a days-remaining value to its presentation group.</summary>
    /// <remarks>
    /// Boundary: a batch expiring today is <see cref="ExpiryZone.Critical"/> (never
    /// "expired"—Expired requires strictly negative days); <c>30</c> days remaining is
    /// <see cref="ExpiryZone.Critical"/>, <c>31</c> is <see cref="ExpiryZone.Soon"/>,
    /// <c>90</c> is <see cref="ExpiryZone.Soon"/>, <c>91</c> is <see cref="ExpiryZone.Healthy"/>.
    /// </remarks>
    public static ExpiryZone GetZone(int daysRemaining)
    {
        if (daysRemaining < 0) return ExpiryZone.Expired;
        if (daysRemaining <= 30) return ExpiryZone.Critical;
        if (daysRemaining <= 90) return ExpiryZone.Soon;
        return ExpiryZone.Healthy;
    }

    /// <summary>Human-readable name for a zone ("Expired", "Critical", "Soon", "Healthy").</summary>
    public static string GetLabel(ExpiryZone zone) => zone switch
    {
        ExpiryZone.Expired => "Expired",
        ExpiryZone.Critical => "Critical",
        ExpiryZone.Soon => "Soon",
        _ => "Healthy"
    };

    /// <summary>The conventional remediation for the zone.</summary>
    public static string GetActionLabel(ExpiryZone zone) => zone switch
    {
        ExpiryZone.Expired => "Pull from shelf",
        ExpiryZone.Critical => "Mark for discount",
        _ => "Flag for review"
    };

    /// <summary>
    /// The base colour for a zone.
    /// </summary>
    public static Color GetBaseColor(ExpiryZone zone) => zone switch
    {
        ExpiryZone.Expired => Color.FromArgb(199, 62, 58),
        ExpiryZone.Critical => Color.FromArgb(232, 162, 28),
        ExpiryZone.Soon => Color.FromArgb(52, 125, 196),
        _ => Color.FromArgb(61, 157, 84)
    };

    /// <summary>Soft zone background: white blended 12% toward the zone base.</summary>
    public static Color GetSoftBackground(ExpiryZone zone)
    {
        var baseColor = GetBaseColor(zone);
        // The int cast truncates. For Expired (199, 62, 58): 23.88 + 224.4 = 248.28 → 248, 231.84
        // → 231, and 231.36 → 231, giving (248, 231, 231).
        var r = (int)(baseColor.R * 0.12 + 255 * 0.88);
        var g = (int)(baseColor.G * 0.12 + 255 * 0.88);
        var b = (int)(baseColor.B * 0.12 + 255 * 0.88);
        return Color.FromArgb(r, g, b);
    }

    /// <summary>Zone badge background: the base colour at about 27% alpha.</summary>
    public static Color GetBadgeBackground(ExpiryZone zone)
    {
        var baseColor = GetBaseColor(zone);
        // Alpha 68 of 255 is 26.7%. The RGB channels are left unchanged, so the visible tint
        // depends on whatever the badge is drawn over.
        return Color.FromArgb(68, baseColor.R, baseColor.G, baseColor.B);
    }
}
