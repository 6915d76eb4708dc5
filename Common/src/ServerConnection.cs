using Npgsql;
using ProtoBuf;

namespace Common
{
    /// <summary>
    /// Where a PostgreSQL server is and how to log on to it; saved with the database settings.
    /// </summary>
    [ProtoContract]
    public class ServerConnection
    {
        [ProtoMember(1)]
        public string Host;
        [ProtoMember(2)]
        public int Port;
        [ProtoMember(3)]
        public string User;
        [ProtoMember(4)]
        public string Password;

        /// <summary>
        /// The Npgsql connection string without a database, ending in ';' so that ConnectionExtensions
        /// can append "Database=...".
        /// </summary>
        public override string ToString()
        {
            return new NpgsqlConnectionStringBuilder { Host = Host, Port = Port, Username = User, Password = Password }.ConnectionString + ";";
        }
    }
}
