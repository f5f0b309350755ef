// Windows Forms members that Mono's System.Windows.Forms (net48 level) lacks (../shared/design.md §1).
// Only for 016, the one part that references Windows Forms.
namespace System.Windows.Forms
{
    /// <summary>The DPI modes of .NET's Application.SetHighDpiMode.</summary>
    public enum HighDpiMode
    {
        DpiUnaware,
        SystemAware,
        PerMonitor,
        PerMonitorV2,
        DpiUnawareGdiScaled
    }

    internal static class WinFormsCompat
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<TextBox, string> placeholders = new();

        extension(TextBox textBox)
        {
            /// <summary>Mono's TextBox draws no cue text; the text is kept so that it can be read back.</summary>
            public string PlaceholderText
            {
                get => placeholders.TryGetValue(textBox, out var text) ? text : string.Empty;
                set
                {
                    placeholders.Remove(textBox);
                    placeholders.Add(textBox, value);
                }
            }
        }

        extension(Application)
        {
            /// <summary>Mono scales by the X server's DPI by itself; there is no mode to set.</summary>
            public static bool SetHighDpiMode(HighDpiMode highDpiMode) => false;
        }
    }
}
