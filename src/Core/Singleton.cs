namespace Cyvatix.Core
{
    using System;

    /// <summary>
    /// One instance of T, made on first use and the same one after.
    /// </summary>
    public static class Singleton<T> where T : class, new()
    {
        public static T Instance
        {
            get
            {
                return m_instance.Value;
            }
        }

        static readonly Lazy<T> m_instance = new Lazy<T>(() => new T());
    }
}
