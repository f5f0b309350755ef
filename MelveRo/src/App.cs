using Microsoft.Extensions.DependencyInjection;
using ZaldeTro.Dranerel.Application;

namespace MelveRo
{
    /// <summary>
    /// Service locator for the screens: the provider built by ServiceRegistration at start, and the
    /// company settings loaded at login.
    /// </summary>
    public static class App
    {
        private static IServiceProvider services = null!;

        /// <summary>Company settings; LoginForm sets them from FensatixSettingsRepository after login.</summary>
        public static FensatixSettings Settings { get; set; } = null!;

        public static void Initialize(IServiceProvider serviceProvider)
        {
            services = serviceProvider;
        }

        public static T Get<T>() where T : notnull
        {
            return services.GetRequiredService<T>();
        }
    }
}
