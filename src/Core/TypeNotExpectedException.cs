namespace Cyvatix.Core
{
    using System;

    /// <summary>
    /// Thrown when an object is not of the type that was expected.
    /// </summary>
    public class TypeNotExpectedException : Exception
    {
        public TypeNotExpectedException(string message)
            : base(message)
        {
        }
    }
}
