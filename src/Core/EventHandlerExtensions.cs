namespace Cyvatix.Core
{
    using System;

    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Raises the event where it has subscribers; does nothing where it has none.
        /// </summary>
        public static void SafeInvoke<T>(this EventHandler<T> handler, object sender, T args)
        {
            if (handler != null)
            {
                handler(sender, args);
            }
        }
    }
}
