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
