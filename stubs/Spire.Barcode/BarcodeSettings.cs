// Stand-in for Spire.Barcode's BarcodeSettings, BarCodeType and Code128SetMode (no registry serves
// Spire.Barcode): only the members the print helpers set.
namespace Spire.Barcode;

/// <summary>What to draw: the symbology, the text it carries and, for Code 128, how its code sets are chosen.</summary>
public class BarcodeSettings
{
    public BarCodeType Type { get; set; } = BarCodeType.Code128;

    public string Data { get; set; } = "";

    public Code128SetMode Code128SetMode { get; set; } = Code128SetMode.DynamicSet;
}

public enum BarCodeType
{
    Code128,
}

/// <summary>How Code 128 picks its character sets for the data.</summary>
public enum Code128SetMode
{
    /// <summary>Switches sets along the data as its letters and digits need.</summary>
    DynamicSet,
    /// <summary>Set C for the runs of digits it can pair, the other sets for the rest.</summary>
    SetQuestionMarkC,
    /// <summary>The shortest symbol for the data.</summary>
    BestMode,
}
