/*
 * Collects a username and password, runs a one-time bootstrap when needed, then logs the user in
 * and sets up the session. A Login click first asks the bootstrap repository for its status.
 * NotStarted or Failed runs the bootstrap coordinator, which may fill and show the location
 * selector and stop, so the user must click again. Any other status, or a successful bootstrap,
 * continues to RunNormalLoginAsync. That method checks the credentials, loads settings, makes the
 * user the principal, refreshes the cached users and locations, and starts the activity session,
 * closing the form when setup reports success. IsBusy and firstLoginAttempt are the state shared
 * across clicks.
 */
using ZaldeTro.Dranerel.Base;
using ZaldeTro.Dranerel.DataAccess.Abstractions.Base;
using ZaldeTro.Dranerel.SqlDataAccess.Client.Base;
using System.Windows.Forms;
using System.Runtime.CompilerServices;



using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Security;
using System.IO;
using System.Threading;
using MelveRo;
using MelveRo.Properties;
using ZaldeTro.Dranerel.DataAccess.Abstractions;
using MelveRo.NonUI_Classes;
using ZaldeTro.Dranerel.DtoMapper.Base;
using ZaldeTro.Dranerel.dto;
using ZaldeTro.Dranerel.dto.Base;
using ZaldeTro.Dranerel.DtoMapper;

/// <summary>
/// Implements INotifyPropertyChanged itself so that its own controls can bind to its properties, as
/// the progress bar does with IsBusy.
/// </summary>
public class LoginForm : Form, INotifyPropertyChanged
{
    protected bool isBusy;
    /// <summary>
    /// True while RunNormalLoginAsync is running. It is set at the method's start and cleared in
    /// its finally block, so every exit path hides the progress bar.
    /// </summary>
    public bool IsBusy { 
        get { return isBusy; } 
        set { SetProperty(value, ref isBusy); } }       
    public virtual event PropertyChangedEventHandler PropertyChanged;
    /// <summary>
    /// Stores the new value and raises PropertyChanged under the caller's property name. It returns
    /// true only when the value actually changed.
    /// </summary>
    protected virtual bool SetProperty<T>(T value, ref T storage,[CallerMemberName] string propertyName="")
    {
        // Equal values raise no notification, so the binding is not refreshed needlessly.
        if (Object.Equals(storage, value))
            return false;
        storage = value;
        this.NotifyPropertyChanged(propertyName);
        return true;
    }

    protected virtual void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
    {
        this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
    /// <summary>
    /// Chooses between the two lookup paths in RunNormalLoginAsync. True means the credentials are
    /// checked with no location. It becomes false after that lookup and is set back to true by
    /// every failure branch below.
    /// </summary>
    bool firstLoginAttempt = true;
   public LoginForm()
    {

        // The designer-built controls must exist before the binding and logo lines below can use
        // them.
        InitializeComponent();
        // The progress bar is visible only while IsBusy is true. This needs PropertyChanged to be
        // raised with the name "IsBusy", which CallerMemberName supplies from the setter.
        this.progressBar1.DataBindings.Add("Visible", this, nameof(IsBusy));

        // The configured logo replaces the built-in image only if the file exists.
        if (File.Exists(Settings.Default.CompanyLogo))
            LogoPictureBox.ImageLocation = Settings.Default.CompanyLogo;
    }

    /// <summary>
    /// Called from the Load event wired in InitializeComponent.
    /// </summary>
    private void LoginForm_Load(object sender, EventArgs e)
    {
        Program.MainForm_LoadCompleted();
    }

    /// <summary>
    /// Event handlers must be async void. Exceptions from the bootstrap call are caught here, and
    /// RunNormalLoginAsync catches its own.
    /// </summary>
    private async void LoginButton_Click(object sender, EventArgs e)
    {
        // Progress<T> captures the UI synchronization context here, so reports from awaited work
        // update the controls on the UI thread.
        var intProgress = new Progress<int>(value => progressBar1.Value = value);
        var textProgress = new Progress<string>(value => label1.Text = value);

        var bootstrapStatus = await App.Get<SqlBootstrapRepository>()
            .GetBootstrapStatus();

        // Bootstrap runs only when it has never started or the last run failed. Any other status
        // goes straight to the normal login.
        if (bootstrapStatus == LocalBootstrapStatus.NotStarted || bootstrapStatus == LocalBootstrapStatus.Failed)
        {
            var coord = App.Get<BootstrapCoordinator>();
            FensatixResponse<BootstrapLoginResponse> result;
            try
            {
                // On the first click the selector is hidden and empty, so SelectedItem is null and
                // the location ID passed is null. After a location request it is the chosen
                // location's ID.
                result = await coord.BootstrapAsync(
                    UsernameTextBox.Text,
                    PasswordTextBox.Text,
                    (SelectLocationComboBox.SelectedItem as BusinessLocation)?.ID,
                    "central-api",
                    CancellationToken.None);
            }
            catch (Exception ex)
            {
                // A thrown exception ends this click before the normal login. The next click reads
                // the bootstrap status again.
                MessageBox.Show(
                    "Bootstrap did not complete: " + ex.Message + Environment.NewLine + "You can retry after the issue is resolved.",
                    "Galrirex Says:");
                ((IProgress<string>)textProgress).Report("bootstrap failed, retry when ready");
                return;
            }

            // An unsuccessful response shows the returned message and also stops before the normal
            // login.
            if (!result.IsSuccessful)
            {
                MessageBox.Show(result.Message);
                return;
            }

            // The server wants a location first. This fills and shows the selector and returns, so
            // the user must click Login again.
            if (!result.Data.IsAuthenticated && result.Data.RequiresLocationSelection)
            {
                var locations = result.Data.AllowedLocations;
                var locationInDtos = new List<BusinessLocation>();
                foreach (var location in locations)
                {
                    // The combo box holds these mapped BusinessLocation objects, so on the next
                    // click SelectedItem can be cast back to BusinessLocation.
                    locationInDtos.Add(BusinessLocationDtoMapper.FromDto(location, null, 0, 0));
                }
                ((IProgress<string>)textProgress).Report("you need to select a location to log in to...");
                SelectLocationComboBox.Items.AddRange(locationInDtos.ToArray());
                // With no allowed locations, the selector stays empty and the next attempt stops
                // at the null-location check.
                if (SelectLocationComboBox.Items.Count > 0)
                    SelectLocationComboBox.SelectedIndex = 0;
                else
                    MessageBox.Show("No Business location loaded, please check your network and restart app");

                SelectLocationComboBox.Visible = true;
                SelectLocationLabel.Visible = true;
                return;
            }
        }

        // Reached when no bootstrap was needed, or when a successful bootstrap did not ask for a
        // location. Both paths share the same two reporters.
        await RunNormalLoginAsync(intProgress, textProgress);
    }

    internal async Task RunNormalLoginAsync(IProgress<int> intProgress, IProgress<string> textProgress)
    {
        try
        {
            // Set before the first await so that the progress bar shows for the whole attempt.
            this.IsBusy=true ;
            IApplicationUserRepository appUseReps=App.Get<IApplicationUserRepository>(); 

            ApplicationUser user;
            // The first attempt checks credentials without a location. Later attempts require a
            // location picked in the combo box. A failed lookup or a failed later step resets the
            // flag below, so the next click again takes this path.
            if (firstLoginAttempt)
            {
                intProgress.Report(10);
                textProgress.Report("verifying user...");
                var loggedInUserDto = await appUseReps.GetUserByUsernameAndPassword(UsernameTextBox.Text, PasswordTextBox.Text, null);
                // A null DTO means no matching user was found. User then stays null, and the
                // failure branch below runs.
                user = loggedInUserDto == null?null: ApplicationUserDtoMapper.FromDto(loggedInUserDto);
                if (user != null)
                {
                    intProgress.Report(20);
                    textProgress.Report("user verified...");
                }else
                {
                    textProgress.Report("failed to verify user, try again");
                }
                firstLoginAttempt= false;
            }
            else
            {
                // The cast gives null when the selector is empty or nothing is chosen, and the
                // check below then stops the attempt.
                var location = SelectLocationComboBox.SelectedItem as BusinessLocation;
                if (location == null)
                {
                    MessageBox.Show("Please Select a valid business location", "Galrirex Says:");
                    return;
                }

                if (location.IsInactive) //Business Logic
                {
                    MessageBox.Show("Selected Location is Inactive, Cannot Proceed", "Galrirex Says:");
                    return;
                }
                intProgress.Report(10);
                textProgress.Report("logging in...");
                var loggedInUserDto = await appUseReps.GetUserByUsernameAndPassword(UsernameTextBox.Text, PasswordTextBox.Text,
                  new BusinessLocationDTO { ID = location.ID, IsInactive = location.IsInactive });
                user = loggedInUserDto == null ? null : ApplicationUserDtoMapper.FromDto(loggedInUserDto);
                intProgress.Report(20);
                textProgress.Report("logged in...");
            }
            if (user!= null)
            {
                textProgress.Report("loading settings...");
                // Settings are loaded for the user's company before anything else, because the
                // folder path built below reads App.Settings.CompanyName.
                App.Settings =FensatixSettingsDtoMapper.FromDto(await App.Get<FensatixSettingsRepository>().LoadSettings(user.CompanyId));
                intProgress?.Report(10);
                textProgress.Report("loading company info...");
                intProgress?.Report(10);
                if (user == null)
                    return;

                // The default thread principal can be set only once per process; on a retry after
                // a failed attempt the user becomes this thread's principal instead.
                user.SetIdentity(new ZaldeTro.Dranerel.Base.Identity(user.Name, "Custom", true));
                try { AppDomain.CurrentDomain.SetThreadPrincipal(user); }
                catch (System.Security.Policy.PolicyException) { Thread.CurrentPrincipal = user; }
                textProgress.Report("caching basic info...");
                await (App.Get<CachedApplicationUserRepository>()
                       ).RefreshAsync(user.CompanyId);
                    
                intProgress?.Report(10);
                // Both caches are refreshed for the user's company before they are read.
                // cachedLocations.All and AllById below depend on this refresh.
                var cachedLocations = App.Get<CachedBusinessLocationRepository>();
                await cachedLocations.RefreshAsync(user.CompanyId);
                intProgress?.Report(10);

                // A copy of every cached location. It is passed to session setup together with the
                // user's first location.
                List<BusinessLocation> departments = new();

                foreach (var d in cachedLocations.All)
                {
                    departments.Add(d);
                }
                // The user's first location ID must be a key in the refreshed cache. An empty list
                // or a missing key throws and is reported by the catch below.
                var location1 = cachedLocations.AllById[user.LocationIDs[0]];

                textProgress.Report("setting up your dranerel...");
                // The session folder below is created before response.Status is checked, so it is
                // made whether or not setup succeeded.
                var response=await MyApplicationContext.InitializeActivityAsync(user, departments, location1);
                textProgress.Report("welcome...");
                // One folder per company and session location under the roaming AppData folder.
                // ActivitySession.CurrentSession is read only after InitializeActivityAsync has
                // run.
                var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "Galrirex Dranerel", App.Settings.CompanyName, ActivitySession.CurrentSession.Location.Name);
                // Directory.CreateDirectory also creates any missing parent folders, so the base
                // and company folders need no separate step.
                if (!Directory.Exists(path))
                    Directory.CreateDirectory(path);
                intProgress?.Report(20);
                // The form closes only when session setup reports success; otherwise it stays open
                // for another try.
                if (response.Status)
                {
                    // Closing happens only after the session folder exists.
                    this.Close();
                }
                else 
                {
                    MessageBox.Show(response.Response, "Galrirex Says: ");
                    firstLoginAttempt = true;
                }
            }
            else
            {
                // Reached when either lookup returned no user.
                MessageBox.Show("Login failed, Please try again", "Galrirex says:");
                firstLoginAttempt = true;
            }
        }
        catch (Exception ex)
        {
            // Every exception ends here as a message box, and the next click verifies the user
            // again. The finally block clears IsBusy, which hides the progress bar.
            MessageBox.Show(ex.Message); ;
            firstLoginAttempt = true;
        }
        finally { this.IsBusy=false; }
    }

    /// <summary>
    /// A PasswordChar of '\0' shows the text; '*' masks it.
    /// </summary>
    private void TogglePassword(object sender, EventArgs e)
    {
        // If Textbox is in 'password'(inivisible text) display text,
        // otherwise make it password(invisible text).
        if (PasswordTextBox.PasswordChar == '\0')
        {
            PasswordTextBox.PasswordChar = '*';
        }
        else
        {
            PasswordTextBox.PasswordChar = '\0';
        }
    }

    /// <summary>
    /// Holds non-control components such as the tooltip, so that Dispose releases them with the
    /// form.
    /// </summary>
    private IContainer components;
    internal CheckBox CheckBox1;
    internal TextBox PasswordTextBox;
    internal TextBox UsernameTextBox;
    internal Label PasswordLabel;
    internal Label UsernameLabel;
    internal Button BTNLogin;
    internal PictureBox LogoPictureBox;
    /// <summary>
    /// Shows or hides the password through TogglePassword.
    /// </summary>
    internal Button button1;
    private ToolTip toolTip1;
    private TableLayoutPanel MainTableLayoutPanel;
    internal Label SelectLocationLabel;
    /// <summary>
    /// Hidden until a bootstrap response asks for a location. Its items are BusinessLocation
    /// objects.
    /// </summary>
    private ComboBox SelectLocationComboBox;
    private ProgressBar progressBar1;
    /// <summary>
    /// The status line. Every textProgress report writes to it on the UI thread.
    /// </summary>
    private Label label1;

    /// <summary>
    /// Disposes the components container only when called with disposing true, then lets Form
    /// release its controls.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a two-column, nine-row table. Its rows hold the username label and box, the password
    /// label, the password box beside the show-password button, the check box, the location label
    /// and selector, the Login button, and the status label. The progress bar docks at the top of
    /// the form outside the table. AcceptButton makes Enter click Login. Layout is suspended until
    /// every control is placed.
    /// </summary>
    private void InitializeComponent()
    {
        this.components = new Container();
        ComponentResourceManager resources = new ComponentResourceManager(typeof(LoginForm));
        this.CheckBox1 = new CheckBox();
        this.PasswordTextBox = new TextBox();
        this.UsernameTextBox = new TextBox();
        this.PasswordLabel = new Label();
        this.UsernameLabel = new Label();
        this.BTNLogin = new Button();
        this.LogoPictureBox = new PictureBox();
        this.button1 = new Button();
        this.toolTip1 = new ToolTip(this.components);
        this.MainTableLayoutPanel = new TableLayoutPanel();
        this.SelectLocationComboBox = new ComboBox();
        this.SelectLocationLabel = new Label();
        this.label1 = new Label();
        this.progressBar1 = new ProgressBar();
        ((ISupportInitialize)this.LogoPictureBox).BeginInit();
        this.MainTableLayoutPanel.SuspendLayout();
        this.SuspendLayout();
        // 
        // CheckBox1
        // 
        this.CheckBox1.AutoSize = true;
        this.CheckBox1.BackColor = Color.Transparent;
        this.MainTableLayoutPanel.SetColumnSpan(this.CheckBox1, 2);
        this.CheckBox1.Enabled = false;
        this.CheckBox1.ForeColor = SystemColors.ControlLightLight;
        this.CheckBox1.Location = new Point(100, 152);
        this.CheckBox1.Margin = new Padding(100, 2, 3, 2);
        this.CheckBox1.Name = "CheckBox1";
        this.CheckBox1.Size = new Size(129, 24);
        this.CheckBox1.TabIndex = 16;
        this.CheckBox1.Text = "Remember Me";
        this.CheckBox1.UseVisualStyleBackColor = false;
        // 
        // PasswordTextBox
        // 
        this.PasswordTextBox.Dock = DockStyle.Fill;
        this.PasswordTextBox.Location = new Point(3, 109);
        this.PasswordTextBox.Margin = new Padding(3, 2, 3, 2);
        this.PasswordTextBox.Name = "PasswordTextBox";
        this.PasswordTextBox.PasswordChar = '*';
        this.PasswordTextBox.Size = new Size(270, 27);
        this.PasswordTextBox.TabIndex = 13;
        // 
        // UsernameTextBox
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.UsernameTextBox, 2);
        this.UsernameTextBox.Dock = DockStyle.Fill;
        this.UsernameTextBox.Location = new Point(3, 42);
        this.UsernameTextBox.Margin = new Padding(3, 2, 3, 2);
        this.UsernameTextBox.Name = "UsernameTextBox";
        this.UsernameTextBox.Size = new Size(309, 27);
        this.UsernameTextBox.TabIndex = 11;
        // 
        // PasswordLabel
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.PasswordLabel, 2);
        this.PasswordLabel.Dock = DockStyle.Fill;
        this.PasswordLabel.ForeColor = SystemColors.ControlLightLight;
        this.PasswordLabel.Location = new Point(4, 71);
        this.PasswordLabel.Margin = new Padding(4, 0, 4, 0);
        this.PasswordLabel.Name = "PasswordLabel";
        this.PasswordLabel.Size = new Size(307, 36);
        this.PasswordLabel.TabIndex = 12;
        this.PasswordLabel.Text = "&Password";
        this.PasswordLabel.TextAlign = ContentAlignment.TopCenter;
        // 
        // UsernameLabel
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.UsernameLabel, 2);
        this.UsernameLabel.Dock = DockStyle.Fill;
        this.UsernameLabel.ForeColor = SystemColors.ControlLightLight;
        this.UsernameLabel.Location = new Point(4, 0);
        this.UsernameLabel.Margin = new Padding(4, 0, 4, 0);
        this.UsernameLabel.Name = "UsernameLabel";
        this.UsernameLabel.Size = new Size(307, 40);
        this.UsernameLabel.TabIndex = 9;
        this.UsernameLabel.Text = "&Username";
        this.UsernameLabel.TextAlign = ContentAlignment.TopCenter;
        // 
        // BTNLogin
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.BTNLogin, 2);
        this.BTNLogin.Dock = DockStyle.Fill;
        this.BTNLogin.ForeColor = SystemColors.ControlLightLight;
        this.BTNLogin.Location = new Point(62, 255);
        this.BTNLogin.Margin = new Padding(62, 2, 62, 2);
        this.BTNLogin.Name = "BTNLogin";
        this.BTNLogin.Size = new Size(191, 36);
        this.BTNLogin.TabIndex = 14;
        this.BTNLogin.Text = "&LOGIN";
        this.BTNLogin.Click += new EventHandler(this.LoginButton_Click);
        // 
        // LogoPictureBox
        // 
        this.LogoPictureBox.Image = Resources.logo1;
        this.LogoPictureBox.Location = new Point(186, 11);
        this.LogoPictureBox.Margin = new Padding(3, 2, 3, 2);
        this.LogoPictureBox.Name = "LogoPictureBox";
        this.LogoPictureBox.Size = new Size(144, 166);
        this.LogoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
        this.LogoPictureBox.TabIndex = 10;
        this.LogoPictureBox.TabStop = false;
        // 
        // button1
        // 
        this.button1.Dock = DockStyle.Fill;
        this.button1.ForeColor = SystemColors.ControlLightLight;
        this.button1.Image = Resources.ShowDetails_16x;
        this.button1.Location = new Point(279, 109);
        this.button1.Margin = new Padding(3, 2, 3, 2);
        this.button1.Name = "button1";
        this.button1.Size = new Size(33, 39);
        this.button1.TabIndex = 17;
        this.toolTip1.SetToolTip(this.button1, "Show Password");
        this.button1.Click += new EventHandler(this.TogglePassword);
        // 
        // MainTableLayoutPanel
        // 
        this.MainTableLayoutPanel.AutoSize = true;
        this.MainTableLayoutPanel.ColumnCount = 2;
        this.MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
        this.MainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
        this.MainTableLayoutPanel.Controls.Add(this.SelectLocationComboBox, 0, 6);
        this.MainTableLayoutPanel.Controls.Add(this.button1, 1, 3);
        this.MainTableLayoutPanel.Controls.Add(this.UsernameTextBox, 0, 1);
        this.MainTableLayoutPanel.Controls.Add(this.BTNLogin, 0, 7);
        this.MainTableLayoutPanel.Controls.Add(this.CheckBox1, 0, 4);
        this.MainTableLayoutPanel.Controls.Add(this.PasswordLabel, 0, 2);
        this.MainTableLayoutPanel.Controls.Add(this.PasswordTextBox, 0, 3);
        this.MainTableLayoutPanel.Controls.Add(this.UsernameLabel, 0, 0);
        this.MainTableLayoutPanel.Controls.Add(this.SelectLocationLabel, 0, 5);
        this.MainTableLayoutPanel.Controls.Add(this.label1, 0, 8);
        this.MainTableLayoutPanel.Location = new Point(101, 204);
        this.MainTableLayoutPanel.Margin = new Padding(3, 4, 3, 4);
        this.MainTableLayoutPanel.Name = "MainTableLayoutPanel";
        this.MainTableLayoutPanel.RowCount = 9;
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 40F));
        this.MainTableLayoutPanel.RowStyles.Add(new RowStyle());
        this.MainTableLayoutPanel.Size = new Size(315, 313);
        this.MainTableLayoutPanel.TabIndex = 20;
        // 
        // SelectLocationComboBox
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.SelectLocationComboBox, 2);
        this.SelectLocationComboBox.Dock = DockStyle.Fill;
        this.SelectLocationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
        this.SelectLocationComboBox.FormattingEnabled = true;
        this.SelectLocationComboBox.Location = new Point(2, 223);
        this.SelectLocationComboBox.Margin = new Padding(2);
        this.SelectLocationComboBox.Name = "SelectLocationComboBox";
        this.SelectLocationComboBox.Size = new Size(311, 28);
        this.SelectLocationComboBox.TabIndex = 21;
        this.SelectLocationComboBox.Visible = false;
        // 
        // SelectLocationLabel
        // 
        this.MainTableLayoutPanel.SetColumnSpan(this.SelectLocationLabel, 2);
        this.SelectLocationLabel.Dock = DockStyle.Fill;
        this.SelectLocationLabel.ForeColor = SystemColors.ControlLightLight;
        this.SelectLocationLabel.Location = new Point(4, 178);
        this.SelectLocationLabel.Margin = new Padding(4, 0, 4, 0);
        this.SelectLocationLabel.Name = "SelectLocationLabel";
        this.SelectLocationLabel.Size = new Size(307, 43);
        this.SelectLocationLabel.TabIndex = 21;
        this.SelectLocationLabel.Text = "&Select Location";
        this.SelectLocationLabel.TextAlign = ContentAlignment.MiddleCenter;
        this.SelectLocationLabel.Visible = false;
        // 
        // label1
        // 
        this.label1.AutoSize = true;
        this.label1.Dock = DockStyle.Top;
        this.label1.Location = new Point(3, 293);
        this.label1.Name = "label1";
        this.label1.Size = new Size(270, 20);
        this.label1.TabIndex = 22;
        this.label1.Text = "...";
        this.label1.TextAlign = ContentAlignment.TopCenter;
        // 
        // progressBar1
        // 
        this.progressBar1.Dock = DockStyle.Top;
        this.progressBar1.Location = new Point(0, 0);
        this.progressBar1.Name = "progressBar1";
        this.progressBar1.Size = new Size(513, 7);
        this.progressBar1.Style = ProgressBarStyle.Continuous;
        this.progressBar1.TabIndex = 21;
        // 
        // LoginForm
        // 
        this.AcceptButton = this.BTNLogin;
        this.AutoScaleDimensions = new SizeF(8F, 20F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.BackColor = Color.CornflowerBlue;
        this.BackgroundImageLayout = ImageLayout.Center;
        this.ClientSize = new Size(513, 652);
        this.Controls.Add(this.progressBar1);
        this.Controls.Add(this.MainTableLayoutPanel);
        this.Controls.Add(this.LogoPictureBox);
        this.DoubleBuffered = true;
        this.Icon = (Icon)resources.GetObject("$this.Icon");
        this.Margin = new Padding(3, 4, 3, 4);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LoginForm";
        this.SizeGripStyle = SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        this.Text = "Welcome";
        this.Load += new EventHandler(this.LoginForm_Load);
        ((ISupportInitialize)this.LogoPictureBox).EndInit();
        this.MainTableLayoutPanel.ResumeLayout(false);
        this.MainTableLayoutPanel.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }
}
