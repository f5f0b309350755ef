/*
 * Starts the till. Main runs a splash screen on its own STA thread, then builds
 * MyApplicationContext, which reads the configuration, builds the services, exits when the
 * database schema is ahead of this build, starts schema reconciliation in the background and shows
 * the login form. A successful sign-in goes through InitializeActivityAsync, which bootstraps the
 * session, fills the caches, shows the dashboard and starts both sync workers. The context counts
 * the forms it has wired to OnFormClosed, and when that count reaches zero it stops the workers
 * and ends the message loop.
 */
using ZaldeTro.Dranerel.Application;
using ZaldeTro.Dranerel.Base;
using System.Reflection;
using MelveRo.NonUI_Classes;
using Microsoft.Extensions.Configuration;

namespace MelveRo
{
    public class MyApplicationContext : ApplicationContext
    {
        /// <summary>
        /// Each increment must pair with a Closed subscription to OnFormClosed; a form counted
        /// without the handler keeps the process alive, and one shown without being counted never
        /// ends it.
        /// </summary>
        public int _formCount = 0;
        /// <summary>
        /// The login form is counted in _formCount but never added to this list.
        /// </summary>
        public List<Form> openForms = new();

        public static LoginForm LoginForm = new();
        /// <summary>
        /// Stays -1 until ShowDashboard runs, and stays -1 if the selected location is not among
        /// the combo box items.
        /// </summary>
        public static int indexOfSelectedLocation = -1;

        public static Dashboard? Dashboard { get; set; }
        
        public static readonly List<IFensatixPage> Pages = new();

        public MyApplicationContext()
        {

            if (!Directory.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galrirex Dranerel")))
            {
                Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Galrirex Dranerel"));
            }

            string manifestUrl;
            try
            {
                // ReadConfig throws for a missing appsettings.json or a missing Server or
                // Database, and the catch below handles it.
                var (connString, syncCfg, outboxOpts, feedOpts, updateManifest) = ReadConfig();
                manifestUrl = updateManifest;
                App.Initialize(ServiceRegistration.Build(connString, syncCfg, outboxOpts, feedOpts));

                // A database already migrated by a newer build is not this build's to repair:
                // stop here until this till is updated.
                var ahead = CmamDashboard.Data.SchemaCompatibilityGate.FindMigrationsAheadOfBuild(connString);
                // Any migration ahead of this build ends the process with exit code 2 before the
                // migration runner or the login form start.
                if (ahead.Count > 0)
                {
                    FailSchemaAhead(ahead);
                    return;
                }
            }
            catch (Exception ex)
            {
                FailStartup(ex);
                // FailStartup exits the process; this return also leaves manifestUrl definitely
                // assigned on the path that continues.
                return;
            }

            // On-site schema reconciliation runs off the UI thread; awaiting it here would stall the
            // app for the whole duration of an upgrade.
            App.Get<CmamDashboard.Data.MigrationRunner>().RunAsync();

            // The login form is the first counted form, so closing it without signing in brings
            // the count to zero and exits.
            LoginForm.Closed += OnFormClosed;
            _formCount++;
            LoginForm.Show();
            // When Update:ManifestUrl is absent, this receives an empty string.
            UpdateChecker.ScheduleCheck(manifestUrl, LoginForm);
        }

        private static (string connString, Sync.SyncApiConfig syncCfg, ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.SyncOutboxWorkerOptions outboxOpts, Sync.Feed.SyncFeedWorkerOptions feedOpts, string updateManifest) ReadConfig()
        {
            // Two files: the installed default is overwritten by every update, so a till's real
            // settings live in an optional override that survives updates
            // (NonUI_Classes.AppPaths.MachineOverrideFile).
            var configuration = new Microsoft.Extensions.Configuration.ConfigurationBuilder()
             .SetBasePath(AppContext.BaseDirectory)
             .AddJsonFile("appsettings.json", optional: false)
             .AddJsonFile(AppPaths.MachineOverrideFile, optional: true, reloadOnChange: false)
             .Build();

            // The override file is added after the installed file, so any key it sets replaces the
            // installed value.
            var server = configuration["LocalConnectionString:Server"]
                         ?? throw new Exception("Missing Server in appsettings.json");
            var db = configuration["LocalConnectionString:Database"]
                     ?? throw new Exception("Missing Database in appsettings.json");

            // A missing or unparsable flag reads as false; for example, "yes" gives false.
            var trustedConnection = bool.TryParse(configuration["LocalConnectionString:TrustedConnection"], out var tc) && tc;
            var encrypt = bool.TryParse(configuration["LocalConnectionString:Encrypt"], out var enc) && enc;
            var trustServerCertificate = bool.TryParse(configuration["LocalConnectionString:TrustServerCertificate"], out var tsc) && tsc;

            var connectionStringBuilder = new Microsoft.Data.SqlClient.SqlConnectionStringBuilder
            {
                DataSource = server,
                InitialCatalog = db,
                IntegratedSecurity = trustedConnection,
                Encrypt = encrypt,
                TrustServerCertificate = trustServerCertificate
            };

            // SQL credentials are set only without integrated security; missing values become
            // empty strings.
            if (!trustedConnection)
            {
                connectionStringBuilder.UserID = configuration["LocalConnectionString:UserId"] ?? "";
                connectionStringBuilder.Password = configuration["LocalConnectionString:Password"] ?? "";
            }

            var deviceId = Sync.DeviceIdentityProvider.ResolveOrCreate(configuration["SyncApi:SourceClientId"]);
            if (string.IsNullOrWhiteSpace(deviceId.Id))
                throw new InvalidOperationException("Could not establish a sync device id for this installation.");

            var syncCfg = new Sync.SyncApiConfig
            {
                BaseUrl = configuration["SyncApi:BaseUrl"] ?? string.Empty,
                BearerToken = configuration["SyncApi:BearerToken"] ?? string.Empty,
                SourceClientId = deviceId.Id,
                SourceClientIdIsEphemeral = deviceId.IsEphemeral
            };

            // TryParse leaves 0 on failure, so a missing, non-numeric, zero or negative value
            // takes the default. For example, BatchSize "abc" or "-5" gives 50.
            int.TryParse(configuration["SyncWorker:BatchSize"], out var batch);
            int.TryParse(configuration["SyncWorker:PollIntervalSeconds"], out var pollSec);
            int.TryParse(configuration["SyncWorker:LeaseDurationSeconds"], out var leaseSec);

            var outboxOpts = new ZaldeTro.Dranerel.SqlDataAccess.Client.Sync.SyncOutboxWorkerOptions
            {
                BatchSize = batch > 0 ? batch : 50,
                PollInterval = TimeSpan.FromSeconds(pollSec > 0 ? pollSec : 5),
                LeaseDuration = TimeSpan.FromSeconds(leaseSec > 0 ? leaseSec : 30)
            };

            int.TryParse(configuration["SyncFeedWorker:BatchSize"], out var feedBatch);
            int.TryParse(configuration["SyncFeedWorker:PollIntervalSeconds"], out var feedPollSec);
            int.TryParse(configuration["SyncFeedWorker:MaxAttempts"], out var feedMaxAttempts);
            int.TryParse(configuration["SyncFeedWorker:RetryDelaySeconds"], out var feedRetrySec);
            bool.TryParse(configuration["SyncFeedWorker:AllowLocalhost"], out var feedAllowLocalhost);
            // Defaults to true. A missing or unparsable value makes TryParse fail, and the
            // negation gives true; only a parsed "false" gives false.
            var feedAdvance = !bool.TryParse(configuration["SyncFeedWorker:AdvanceCursorOnDeadLetter"], out var feedAdv) || feedAdv;

            var feedOpts = new Sync.Feed.SyncFeedWorkerOptions
            {
                BatchSize = feedBatch > 0 ? feedBatch : 100,
                PollInterval = TimeSpan.FromSeconds(feedPollSec > 0 ? feedPollSec : 15),
                AllowLocalhost = feedAllowLocalhost,
                MaxAttempts = feedMaxAttempts > 0 ? feedMaxAttempts : 5,
                RetryDelay = TimeSpan.FromSeconds(feedRetrySec > 0 ? feedRetrySec : 30),
                AdvanceCursorOnDeadLetter = feedAdvance
            };

            // An empty string here is passed on to UpdateChecker.ScheduleCheck.
            var updateManifest = configuration["Update:ManifestUrl"] ?? string.Empty;

            return (connectionStringBuilder.ConnectionString, syncCfg, outboxOpts, feedOpts, updateManifest);
        }

        // A missing or unreadable appsettings.json reaches this constructor as an exception.
        // Name the configuration files in the dialog and exit.
        private static void FailStartup(Exception ex)
        {
            Program.CloseSplash();

            MessageBox.Show(
                "Dranerel could not start because its configuration could not be read.\r\n\r\n"
                + ex.Message
                + "\r\n\r\nSite settings: " + AppPaths.MachineOverrideFile
                + "\r\nInstalled defaults: " + Path.Combine(AppContext.BaseDirectory, "appsettings.json"),
                "Dranerel Offline",
                MessageBoxButtons.OK,
                MessageBoxIcon.Error);

            // Exit code 1 marks a configuration failure, and 2 marks a schema ahead of the build.
            Environment.Exit(1);
        }

        // Migrations from a build newer than this one have already run against the database this
        // till points at. Exit without touching the database and say that the till needs updating.
        private static void FailSchemaAhead(IReadOnlyList<string> ahead)
        {
            Program.CloseSplash();

            string version = Assembly.GetExecutingAssembly().GetName().Version?.ToString(3) ?? "unknown";

            // Only three migration names are listed; with five, the text reads "a, b, c (and 2
            // more)".
            string steps = string.Join(", ", ahead.Take(3))
                + (ahead.Count > 3 ? $" (and {ahead.Count - 3} more)" : string.Empty);

            MessageBox.Show(
                "This till is running Dranerel " + version + ", but the database has already been " +
                "updated by a newer version.\r\n\r\n" +
                "Update this till to the latest version to continue. Continuing as it is could damage " +
                "data shared with the other tills.\r\n\r\n" +
                "Database changes this version does not recognise: " + steps,
                "Dranerel Offline — update required",
                MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            Environment.Exit(2);
        }


        /// <summary>
        /// Decrements first; Remove does nothing for a form that is not in openForms, such as the
        /// login form.
        /// </summary>
        public void OnFormClosed(object? sender, EventArgs e)
        {
            _formCount--;

            if (sender != null)
                openForms.Remove((Form)sender);

            if (_formCount == 0)
            {
                // Both workers are stopped before ExitThread ends Application.Run in Main.
                App.Get<MelveRo.Sync.SyncOutboxWorker>().Stop();
                App.Get<MelveRo.Sync.Feed.SyncFeedWorker>().Stop();
                this.ExitThread();
            }
        }

        public static void ShowForm(Form form)
        {
            form.Closed += Program.applicationContext.OnFormClosed;
            Program.applicationContext._formCount++;
            Program.applicationContext.openForms.Add(form);
            form.Show();
        }

        /// <summary>
        /// Each call replaces the static Dashboard and counts the new form.
        /// </summary>
        public static void ShowDashboard(IEnumerable<IBusinessLocation> allLocations, IBusinessLocation selectedLocation)
        {
            Dashboard = new Dashboard();

            Dashboard.LocationToolStripComboBox.Items.AddRange(allLocations.ToArray()!);
            // IndexOf matches by Equals; when selectedLocation is not among the items,
            // SelectedIndex becomes -1.
            Dashboard.LocationToolStripComboBox.SelectedIndex = Dashboard.LocationToolStripComboBox.Items.IndexOf(selectedLocation);

            indexOfSelectedLocation = Dashboard.LocationToolStripComboBox.SelectedIndex;

            Dashboard.Closed += Program.applicationContext.OnFormClosed;
            Program.applicationContext._formCount++;
            Program.applicationContext.openForms.Add(Dashboard);

            Dashboard.Show();
        }

        /// <summary>
        /// Returns a failed response without side effects for a null user or an inactive location,
        /// where only the "Super" role bypasses the inactive check. Otherwise it bootstraps the
        /// session, caches company data, shows the dashboard and then starts the workers, the feed
        /// worker for the user's company.
        /// </summary>
        public static async Task<FensatixResponse> InitializeActivityAsync(IApplicationUser user, IEnumerable<IBusinessLocation> allLocations, IBusinessLocation loc)
        {
            if (user == null)
            {
                return new FensatixResponse(false, "Username or password incorrect");
            }

            //authorized to change even when location is inactive
            if (!user.IsInRole("Super") && loc.IsInactive)
            {
                return new FensatixResponse(false, "Selected Location is Inactive, Cannot Proceed");
            }

            await SessionBootstrapper.StartAsync(user, loc);
            await SessionInitializer.CacheDataAsync(user.CompanyId);

            ShowDashboard(allLocations, loc);
            App.Get<MelveRo.Sync.SyncOutboxWorker>().Start();
            App.Get<MelveRo.Sync.Feed.SyncFeedWorker>().Start(user.CompanyId);

            return new FensatixResponse(true, "Success");
        }

        /// <summary>
        /// Requires ShowDashboard to have run, because Dashboard is dereferenced with the
        /// null-forgiving operator. Only the first UserControl child is swapped out. The page must
        /// be a Control, or the casts throw InvalidCastException. No page data is loaded here, and
        /// the task is already complete.
        /// </summary>
        public static Task NavigateToPageAsync(IFensatixPage page)
        {
            var userControl = Dashboard!.Controls.Cast<Control>()
                .Where(x => x is UserControl)
                .FirstOrDefault() as UserControl;

            if (userControl != null)
            {
                Dashboard.Controls.Remove(userControl);
                ((Control)page).Dock = DockStyle.Fill; // Ensure the new control fills the panel
                Dashboard.Controls.Add((Control)page);
            }
            else
            {
                ((Control)page).Dock = DockStyle.Fill;
                Dashboard.Controls.Add((Control)page);
            }

            // The dashboard timer is started on every navigation.
            Dashboard.timer1.Start();
            return Task.CompletedTask;
        }
    }

    static class Program
    {
        /// <summary>
        /// Assigned in Main before Application.Run; ShowForm, ShowDashboard and the startup paths
        /// read it as non-null.
        /// </summary>
        public static MyApplicationContext applicationContext = null!;
        static Form SplashScreen = null!;

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            ApplicationConfiguration.Initialize();

            SplashScreen = new SplashScreen();
            // The splash gets its own message loop on a second STA thread, so it keeps painting
            // while the context constructor blocks the main thread.
            Thread t = new(new ThreadStart(() => Application.Run(SplashScreen)));
            t.SetApartmentState(ApartmentState.STA);
            t.Start();

            applicationContext = new MyApplicationContext();
            // Reached only when startup succeeded, because both failure paths call
            // Environment.Exit inside the constructor.
            RecurringTransactionsHelper.Register();
            Application.Run(applicationContext);
        }

        internal static void CloseSplash()
        {
            // The splash belongs to the other thread, so Close is marshalled there through Invoke.
            // The disposal checks make a second call, such as one after a failure dialog, do
            // nothing.
            if (SplashScreen != null && !SplashScreen.Disposing && !SplashScreen.IsDisposed)
                SplashScreen.Invoke(() => SplashScreen.Close());
        }

        public static void MainForm_LoadCompleted()
        {
            CloseSplash();

            // Setting TopMost briefly and then clearing it raises the login form above other
            // windows without keeping it pinned there.
            MyApplicationContext.LoginForm.TopMost = true;     // force on top
            MyApplicationContext.LoginForm.Activate();         // bring plain form to front
            MyApplicationContext.LoginForm.TopMost = false;    // don't let it remain topmost
        }
    }

    public partial class SplashScreen : Form
    {
        public SplashScreen()
        {
            InitializeComponent();

            // Get the version from the assembly
            Version? version = Assembly.GetExecutingAssembly().GetName().Version;
            if (version != null)
                label2.Text = $"DRANEREL®    {version.Major}.{version.Minor}";
        }
        internal Label label2;
        ProgressBar progressBar1;
        internal Label label3;
    }
}
