namespace Calvero.Utilities
{
    public static class MiscUtils
    {
        /// <summary>
        /// A function that hands its result back through an out parameter and reports success
        /// through its return value.
        /// </summary>
        public delegate TResult Func<T, TResult>(out T arg);
    }
}
