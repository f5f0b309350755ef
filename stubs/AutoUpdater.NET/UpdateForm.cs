// Stand-in for AutoUpdater.NET's update window (no registry serves AutoUpdater.NET): tells the user that a
// newer version is available and where it is, and offers "Remind me later" and "Skip" as AutoUpdater's
// settings ask. It has no Update button: this stand-in downloads and installs nothing.
using System.Drawing;
using System.Windows.Forms;

namespace AutoUpdaterDotNET;

internal sealed class UpdateForm : Form
{
    public UpdateForm(string title, Version installed, UpdateInfo update, JsonFilePersistenceProvider state)
    {
        Text = $"{title}: update available";
        FormBorderStyle = FormBorderStyle.FixedDialog;
        MaximizeBox = false;
        MinimizeBox = false;
        StartPosition = FormStartPosition.CenterScreen;
        AutoSize = true;
        AutoSizeMode = AutoSizeMode.GrowAndShrink;
        Padding = new Padding(12);

        var layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Dock = DockStyle.Fill };
        layout.Controls.Add(new Label
        {
            AutoSize = true,
            MaximumSize = new Size(460, 0),
            Text = $"A new version of {title} is available!\n\n{title} {update.Version} is available. You are using version {installed}."
                + (string.IsNullOrWhiteSpace(update.DownloadUrl) ? "" : $"\n\nDownload: {update.DownloadUrl}"),
        });

        var buttons = new FlowLayoutPanel { FlowDirection = FlowDirection.LeftToRight, AutoSize = true };
        if (AutoUpdater.ShowSkipButton)
            buttons.Controls.Add(Button("Skip this version", () => state.SkippedVersion = update.Version));
        if (AutoUpdater.ShowRemindLaterButton)
            buttons.Controls.Add(Button("Remind me later", () => state.RemindLaterAt = AutoUpdater.RemindLaterTime()));
        buttons.Controls.Add(Button("Close", () => { }));
        layout.Controls.Add(buttons);
        Controls.Add(layout);
    }

    private Button Button(string text, Action choice)
    {
        var button = new Button { Text = text, AutoSize = true };
        button.Click += (_, _) =>
        {
            choice();
            Close();
        };
        return button;
    }
}
