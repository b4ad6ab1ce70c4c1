/*
 * Declares a connection event delegate whose argument object carries no data.
 */
namespace RenlaNia.Data
{
    public class ConnectionEventArgs
    {
        public ConnectionEventArgs()
        {
        }
    }

    public delegate void ConnectionHandler(object sender, ConnectionEventArgs args);
}
