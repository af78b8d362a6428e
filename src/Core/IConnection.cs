namespace Cyvatix.Core
{
    using System;

    /// <summary>
    /// Something that must connect before use; Connect is answered by ConnectResult, raised with
    /// the connection itself as sender.
    /// </summary>
    public interface IConnection
    {
        event EventHandler<ResultEventArgs> ConnectResult;

        void Connect();
    }
}
