/// <summary>
/// ADC video zone.
/// </summary>
public class ADCVideoZone
{
    /// <summary>
    /// Type of the zone.
    /// </summary>
    public ADCVideoZoneType zoneType;
    /// <summary>
    /// The zone I.
    /// </summary>
    public string zoneId = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="ADCVideoZone"/> class.
    /// </summary>
    /// <param name="newZoneId">New zone I.</param>
    /// <param name="newVideoZoneType">New video zone type.</param>
    public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
    {
        // Both values are stored exactly as passed; no check is made on an empty zone id or on the
        // zone type.
        zoneId = newZoneId;
        zoneType = newVideoZoneType;
    }
}
