// Stand-in for Spire.Barcode's BarCodeGenerator (no registry serves Spire.Barcode): GenerateImage hands
// the drawing of the settings' Code 128 barcode, with its text below, to ZXing.Net.
using System.Drawing;
using ZXing;
using ZXing.OneD;

namespace Spire.Barcode;

public class BarCodeGenerator
{
    private readonly BarcodeSettings _settings;

    public BarCodeGenerator(BarcodeSettings settings)
    {
        _settings = settings ?? throw new ArgumentNullException(nameof(settings));
    }

    /// <summary>
    /// The barcode as a bitmap three pixels to a bar module and five times as wide as high (the
    /// print helpers draw it into 200 by 40), with a quiet zone either side and the data under the bars.
    /// </summary>
    public Image GenerateImage()
    {
        if (_settings.Type != BarCodeType.Code128)
            throw new NotSupportedException($"Barcode type {_settings.Type} is not supported.");

        var options = new Code128EncodingOptions
        {
            Margin = 10,
            // ZXing's automatic choice already switches sets as the data needs and takes set C for
            // runs of digits; compact encoding looks for the shortest symbol.
            CompactEncoding = _settings.Code128SetMode == Code128SetMode.BestMode,
        };
        var writer = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = options };

        // At width 0 the encoder gives one pixel per module, which tells the symbol's width.
        int modules = writer.Encode(_settings.Data).Width;
        options.Width = modules * 3;
        options.Height = options.Width / 5;
        // Text a fifth of the height, so that it stays legible when the image is drawn small, and
        // narrower where the data is long, so that the whole of it fits under the bars.
        var size = options.Height / 5f;
        using (var probe = Graphics.FromImage(new Bitmap(1, 1)))
        using (var wide = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel))
            size = Math.Min(size, size * (modules - 2 * options.Margin) * 3 / probe.MeasureString(_settings.Data, wide).Width);
        using var font = new Font(FontFamily.GenericSansSerif, size, GraphicsUnit.Pixel);
        writer.Renderer = new ZXing.Rendering.BitmapRenderer { TextFont = font };
        return writer.Write(_settings.Data);
    }
}
