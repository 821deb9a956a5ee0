/*
 * Wraps one ODBC connection for simple SQL work. The constructor only creates the connection, so
 * Open must be called before any query, and Close or Dispose releases it. Each query method builds
 * its command text, creates a command on the shared connection, runs it and disposes the command
 * in a finally block. Failures are not thrown to the caller: most methods show an error dialog and
 * return false, while isTableOrRecordExists returns -1 instead.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Data.Odbc;
using System.Data;

namespace Utilities
{
    public class DBUtil : IDisposable
    {
        /// <summary>
        /// Shared by every command. Close sets it to null, after which the instance has no
        /// connection left to reuse.
        /// </summary>
        OdbcConnection dbConn_;

        public DBUtil(string connString)
        {
            // The connection is created closed, and nothing touches the database until Open runs.
            if (dbConn_ == null)
                dbConn_ = new OdbcConnection(connString);
        }

        #region IDispose Implementation

        /// <summary>
        /// Clean up unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Close checks for the connection and then clears it, so calling Dispose after an
            // explicit Close does no further work.
            this.Close();
            GC.SuppressFinalize(this);
        }

        #endregion // IDisposable Implementation

        #region Methods
        /// <summary>
        /// Opens the database connection.
        /// </summary>
        public bool Open()
        {
            // Any exception from the driver becomes a dialog and a false result, so callers must
            // test the return value.
            try
            {
                dbConn_.Open();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to open database connection: " + ex.Message, "MiniTube Plug Binning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        public void Close()
        {
            if (dbConn_ != null)
            {
                dbConn_.Close();
                dbConn_ = null;
            }
        }

        public bool ExecSQL(string sql)
        {
            OdbcCommand cmd = null;
            try
            {
                // Meant for statements without a result set; the affected-row count returned by
                // ExecuteNonQuery is discarded.
                cmd = dbConn_.CreateCommand();
                cmd.CommandText = sql;

                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to execute a command: " + ex.Message, "MiniTube Plug Binning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }

        public bool ExecSQL(string sql, out OdbcDataReader reader)
        {
            // Starting at null means a caller that gets false also sees a null reader.
            reader = null;

            OdbcCommand cmd = null;
            try
            {
                cmd = dbConn_.CreateCommand();
                cmd.CommandText = sql;
                // The open reader is handed to the caller, who must close it; only the command is
                // disposed here.
                reader = cmd.ExecuteReader();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to execute a command: " + ex.Message, "MiniTube Plug Binning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }

        public bool GetFieldValueList(string fieldName, string tableName, string filter, out List<string> itemList)
        {
            // The list is created before the query runs, so on failure the caller keeps whatever
            // values were read before the error, possibly none.
            itemList = new List<string>();
            string strCmd;

            // Names and filter are inserted as given, and the filter is a where-clause body
            // without the keyword; for example, field "Name" on table "Items" with no filter gives
            // "select distinct Name from Items".
            if (string.IsNullOrEmpty(filter))
                strCmd = string.Format("select distinct {0} from {1}", fieldName, tableName);
            else
                strCmd = string.Format("select distinct {0} from {1} where {2}", fieldName, tableName, filter);


            OdbcDataReader reader = null;

            OdbcCommand cmd = null;
            try
            {
                cmd = dbConn_.CreateCommand();
                cmd.CommandText = strCmd;
                reader = cmd.ExecuteReader();
                while (reader.Read())
                {
                    // NULL values are skipped, and the first column is read as a string.
                    if (!reader.IsDBNull(0))
                        itemList.Add(reader.GetString(0));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Failed to execute a command: " + ex.Message, "MiniTube Plug Binning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (cmd != null)
                    cmd.Dispose();
            }

            return true;
        }

        public int isTableOrRecordExists(string tableName)
        {
            // An empty filter makes the query select the whole table.
            return isTableOrRecordExists(tableName, "");
        }

        // Returns 0 - not exists; 1 - exists; -1 - error
        public int isTableOrRecordExists(string tableName, string filter)
        {
            string cmd;

            if (!string.IsNullOrEmpty(filter))
                cmd = string.Format("select * from {0} where {1}", tableName, filter);
            else
                cmd = string.Format("select * from {0}", tableName);

            OdbcDataReader reader = null;

            OdbcCommand qCmd = null;
            try
            {
                qCmd = dbConn_.CreateCommand();
                qCmd.CommandText = cmd;
                reader = qCmd.ExecuteReader();
                // A result of 1 means at least one row matched; with no filter, an existing table
                // that has no rows also gives 0.
                if (reader.HasRows)
                    return 1;

                return 0;
            }
            catch (Exception ex)
            {
                // A missing table gives -1 without a dialog, and every other error gives -1 after
                // a dialog, so -1 alone does not tell the two apart.
                if (ex.Message.Contains("cannot find the input table"))
                    return -1;

                MessageBox.Show("isRecordExists() failed: " + ex.Message, "MiniTube Plug Binning", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
                if (qCmd != null)
                    qCmd.Dispose();
            }
        }

        public bool DropTable(string tableName)
        {
            // Runs through ExecSQL, so a failure shows a dialog and returns false.
            string cmd = string.Format("Drop table {0}", tableName);

            return ExecSQL(cmd);
        }

        #endregion
    }
}
