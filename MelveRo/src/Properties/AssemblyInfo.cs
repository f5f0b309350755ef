using System.Reflection;
using System.Runtime.CompilerServices;

// The test project drives the start, login and screens through their internal members.
[assembly: InternalsVisibleTo("Dranerel.Tests")]

// The splash screen shows major.minor of this version; its designer text names 2.7.
[assembly: AssemblyVersion("2.7.0.0")]
