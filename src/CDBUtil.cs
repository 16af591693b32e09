/*
 * Opens MySQL connections from the configured "POSMySQL" connection string and loads SQL query
 * results into in-memory DataTables.
 */
using System.Configuration;
using System.Data;
using MySql.Data.MySqlClient;

namespace POSMySQL.POSControl
{
    public class CDBUtil
    {
        public MySqlConnection EstablishConnection()
        {
            MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSMySQL"].ConnectionString);
            // Returned already open, so the caller owns the connection and must close or dispose
            // it.
            conn.Open();
            return conn;
        }

        public DataTable List(string strSql, MySqlConnection conn)
        {
            DataTable dt = new DataTable();
            // Fill leaves a connection that was already open still open afterwards.
            new MySqlDataAdapter(strSql, conn).Fill(dt);
            return dt;
        }
    }
}
