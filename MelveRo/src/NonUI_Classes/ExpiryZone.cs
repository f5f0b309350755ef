namespace MelveRo.NonUI_Classes;
public enum ExpiryZone
{
    /// <summary>Expiry date is in the past.</summary>
    Expired,

    /// <summary>
    /// No threshold for this zone or for Soon is set here.
    /// </summary>
    Critical,

    Soon,

    Healthy
}
