// Stand-in for System.Runtime.Loader.AssemblyLoadContext: Mono has no System.Runtime.Loader assembly, and
// Microsoft.Data.SqlClient's SqlConnection touches Default, GetLoadContext and Unloading in its static constructor,
// and its retry-logic loader adds and removes a Resolving handler.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Runtime.Loader
{
    public class AssemblyLoadContext
    {
        public static AssemblyLoadContext Default { get; } = new AssemblyLoadContext();

        public static AssemblyLoadContext GetLoadContext(Assembly assembly) => Default;

        public event Action<AssemblyLoadContext> Unloading;

        public event Func<AssemblyLoadContext, AssemblyName, Assembly> Resolving;
    }
}
