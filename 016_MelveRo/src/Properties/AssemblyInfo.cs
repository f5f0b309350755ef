using System.Runtime.CompilerServices;

// The test project drives the start, login and screens through their internal members.
[assembly: InternalsVisibleTo("Dranerel.Tests")]
