using System.Drawing.Drawing2D;
using System.Drawing.Printing;

namespace MelveRo.NonUI_Classes;

/// <summary>
/// Under Mono the standard print controller draws every page on one libgdiplus page in points:
/// lines, boxes and images are converted from the page unit (1/100 inch), but text is placed as if
/// its coordinates were points. With the unit set to points and a 0.72 scale, both land where the
/// print code puts them, in hundredths of an inch. Previews draw on bitmaps and are left alone.
/// Each PrintPage handler calls this first.
/// </summary>
internal static class PrinterPage
{
    private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

    public static void UseHundredthsOfAnInch(object sender, PrintPageEventArgs e)
    {
        if (OnMono && e.Graphics != null && !((PrintDocument)sender).PrintController.IsPreview)
        {
            e.Graphics.PageUnit = GraphicsUnit.Point;
            e.Graphics.Transform = new Matrix(0.72f, 0, 0, 0.72f, 0, 0);
        }
    }
}
