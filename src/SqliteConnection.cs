/*
 * Wraps one native database handle for a file path: Open connects, ExecuteNonQuery runs a
 * statement to completion, and ExecuteQuery hands a prepared statement to a SqliteReader. Both
 * execute methods require a successful Open first.
 */
using System;
using System.IO;
using UnityEngine;

public class SqliteConnection : SqliteBase {
	
	private IntPtr connection;
	private string dbName;
	private bool isConnectionOpen;

	public SqliteConnection(string dbName) {
		this.dbName = dbName;
		this.isConnectionOpen = false;
	}

	public void Open() {
		// A second Open without Close throws instead of leaking the first handle.
		if (isConnectionOpen) {
			throw new System.InvalidOperationException("There is already an open connection");
		}

		// A missing file is not an error here: the connection stays closed, and the next Execute
		// call throws InvalidOperationException.
		if (File.Exists(dbName)) {
			if (sqlite3_open(dbName, out connection) != SQLITE_OK) {
				throw new FileNotFoundException("Could not open database file: " + dbName);
			}
			isConnectionOpen = true;
		}
	}
	
	public void Close() {
		if (isConnectionOpen) {
			sqlite3_close(connection);	
			isConnectionOpen = false;
		}
	}
	
	public SqliteReader ExecuteQuery(string query) {
		if (!isConnectionOpen) {
			throw new System.InvalidOperationException("Have not been opened connection");
		}
		// The returned reader owns the statement, so the caller must Dispose it to finalize.
		var preparedStatement = Prepare(connection, query);
		var sqliteReader = new SqliteReader(preparedStatement);
		return sqliteReader;
	}
	
	public void ExecuteNonQuery(string query) {
		if (!isConnectionOpen) {
			throw new System.InvalidOperationException("Have not been opened connection");
		}
		var preparedStatement = Prepare(connection, query);
		// Exactly one step is taken and it must return DONE; a statement that yields rows counts
		// as a failure.
		var result = sqlite3_step(preparedStatement);
		if (result != SQLITE_DONE) {
			// Finalizing before throwing keeps the handle from leaking on failure.
			Finalize(preparedStatement);
			throw new Exception("Could not execute SQL statement.");
		}
		Finalize(preparedStatement);
	}
}
