namespace Cyvatix.Core
{
    using System;

    /// <summary>
    /// Success or failure of one operation.
    /// </summary>
    public class ResultEventArgs : EventArgs
    {
        public ResultEventArgs(bool success)
        {
            Success = success;
        }

        public bool Success { get; private set; }
    }
}
