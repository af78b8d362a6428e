// Stand-in for the Unity engine's UnityEngine.Debug, which can't run outside Unity: only the
// member that this library calls, writing its message to the console.
namespace UnityEngine
{
    using System;

    public static class Debug
    {
        /// <summary>
        /// Writes a warning message to the console.
        /// </summary>
        public static void LogWarning(object message)
        {
            Console.WriteLine(message);
        }
    }
}
