// Members that net48 on Mono lacks and that neither Polyfill nor PolySharp supplies (../shared/design.md §1).
// Compiled into every part through Directory.Build.props.
namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler asks for <c>RuntimeHelpers.GetSubArray</c> when an array is sliced with a range.</summary>
    internal static class RuntimeHelpers
    {
        public static T[] GetSubArray<T>(T[] array, Range range)
        {
            var (offset, length) = range.GetOffsetAndLength(array.Length);
            var result = new T[length];
            Array.Copy(array, offset, result, 0, length);
            return result;
        }
    }
}

namespace ZaldeTro
{
    /// <summary><c>StringSplitOptions.TrimEntries</c> (value 2) and a string split that honours it: net48 has neither, and
    /// Mono's own <c>Split(string, StringSplitOptions)</c> rejects the value, so the caller names this one.</summary>
    internal static class StringSplitCompat
    {
        extension(StringSplitOptions)
        {
            public static StringSplitOptions TrimEntries => (StringSplitOptions)2;
        }

        public static string[] SplitEntries(this string target, string separator, StringSplitOptions options)
        {
            bool trim = ((int)options & 2) != 0;
            bool removeEmpty = (options & StringSplitOptions.RemoveEmptyEntries) != 0;
            string[] parts = target.Split(new[] { separator }, trim ? StringSplitOptions.None : options);
            if (!trim) return parts;
            var result = parts.Select(x => x.Trim());
            return (removeEmpty ? result.Where(x => x.Length > 0) : result).ToArray();
        }
    }
}
