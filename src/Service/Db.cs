using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using AppContext = MySchedular.Common.AppContext;

namespace Service
{
    /// <summary>
    /// The embedded Firebird database datautf8.fdb in the data folder. A folder without it gets a
    /// new one, built by the script datautf8.sql that the start copied there from "pre". Values go
    /// into the SQL as the parameters @p0, @p1, ... in the order given.
    /// </summary>
    internal static class Db
    {
        private const string ScriptFile = "datautf8.sql";

        private static string ConnectionString()
        {
            FbConnectionStringBuilder builder = new FbConnectionStringBuilder();
            builder.ServerType = FbServerType.Embedded;
            builder.Database = AppContext.Instance.DBFilePath;
            builder.Charset = "UTF8";
            builder.UserID = "SYSDBA";
            // Each call attaches and detaches, so the file is free while the backup zips it.
            builder.Pooling = false;
            // fbclient.dll on Windows, libfbclient.so.2 on Linux.
            builder.ClientLibrary = ConfigurationManager.AppSettings["FbClientLibrary"];
            return builder.ToString();
        }

        private static FbConnection Open()
        {
            string connectionString = ConnectionString();
            if (!File.Exists(AppContext.Instance.DBFilePath))
            {
                FbConnection.CreateDatabase(connectionString);
                FbScript script = new FbScript(File.ReadAllText(Path.Combine(AppContext.Instance.CommonDataPath, ScriptFile)));
                script.Parse();
                using (FbConnection created = new FbConnection(connectionString))
                {
                    FbBatchExecution batch = new FbBatchExecution(created);
                    batch.AppendSqlStatements(script);
                    batch.Execute();
                }
            }
            FbConnection connection = new FbConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static FbCommand Command(FbConnection connection, string sql, object[] args)
        {
            FbCommand command = new FbCommand(sql, connection);
            for (int i = 0; i < args.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            }
            return command;
        }

        public static List<T> Query<T>(string sql, Func<IDataRecord, T> map, params object[] args)
        {
            List<T> result = new List<T>();
            using (FbConnection connection = Open())
            using (FbCommand command = Command(connection, sql, args))
            using (FbDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(map(reader));
                }
            }
            return result;
        }

        public static object Scalar(string sql, params object[] args)
        {
            using (FbConnection connection = Open())
            using (FbCommand command = Command(connection, sql, args))
            {
                return command.ExecuteScalar();
            }
        }

        public static void Execute(string sql, params object[] args)
        {
            using (FbConnection connection = Open())
            using (FbCommand command = Command(connection, sql, args))
            {
                command.ExecuteNonQuery();
            }
        }
    }
}
