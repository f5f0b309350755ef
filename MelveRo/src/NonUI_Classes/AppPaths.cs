namespace MelveRo.NonUI_Classes;

/// <summary>
/// All files sit under CommonApplicationData, so every Windows account on the machine shares one
/// copy, e.g. C:\ProgramData\Dranerel Offline on a default install.
/// </summary>
internal static class AppPaths
{
    private const string ProductFolder = "Dranerel Offline";

    public static string MachineConfigDirectory { get; } = Path.Combine(
        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
        ProductFolder);

    public static string MachineOverrideFile { get; } = Path.Combine(
        MachineConfigDirectory,
        "appsettings.json");

    public static string DeviceIdentityFile { get; } = Path.Combine(
        MachineConfigDirectory,
        "device.json");

    public static string UpdateStateFile { get; } = Path.Combine(
        MachineConfigDirectory,
        "update-state.json");
}
