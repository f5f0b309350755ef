namespace Dranerel.Tests.Printing;

/// <summary>
/// The print and update-check tests set the program's static state (App, the current session,
/// trace listeners, the https certificate check), so they run alone.
/// </summary>
[CollectionDefinition(Name, DisableParallelization = true)]
public class PrintingCollection
{
    public const string Name = "Printing and update check";
}
