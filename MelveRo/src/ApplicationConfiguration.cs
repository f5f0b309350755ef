namespace MelveRo
{
    static class ApplicationConfiguration
    {
        /// <summary>
        /// Initializes the application configuration for a Windows Forms application.
        /// </summary>
        /// <remarks>This method sets up visual styles, default text rendering, and high-DPI scaling for
        /// the application.</remarks>
        public static void Initialize()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.SetHighDpiMode(HighDpiMode.SystemAware);
        }
    }
}
