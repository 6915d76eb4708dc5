namespace Common
{
    /// <summary>
    /// The server and the database that the program's database calls go to (ConfigDbServer).
    /// </summary>
    public interface IConnectionProvider
    {
        ServerConnection ServerConnection { get; }
        string DatabaseName { get; }
    }
}
