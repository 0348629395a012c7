/*
 * Reads rows from a prepared statement: each Read steps to the next row, the getters read columns
 * of the current row by zero-based index, and Dispose finalizes the statement.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

public class SqliteReader : SqliteBase, IDisposable {

	private IntPtr preparedStatement;

	public SqliteReader(IntPtr preparedStatement) {
		this.preparedStatement = preparedStatement;
	}
	
	public bool Read() {
		// Returns false both when rows are exhausted and when the step fails, since only ROW
		// counts as true.
		return sqlite3_step(preparedStatement) == SQLITE_ROW;
	}
	
	public bool IsDBNull(int columnIndex) {
		return sqlite3_column_type(preparedStatement, columnIndex) == SQLITE_NULL;
	}
	
	public int GetInt32(int columnIndex) {
		return sqlite3_column_int(preparedStatement, columnIndex);
	}
	
	public string GetString(int columnIndex) {
		// Converts the text bytes as ANSI; a NULL column gives a zero pointer.
		return Marshal.PtrToStringAnsi(sqlite3_column_text(preparedStatement, columnIndex));
	}
	
	public double GetDouble(int columnIndex) {
		return sqlite3_column_double(preparedStatement, columnIndex);
	}
	
	public bool GetBoolean(int columnIndex) {
		// Only an integer value of exactly 1 is true, so 2 or -1 read as false.
		return sqlite3_column_int(preparedStatement, columnIndex) == 1;
	}
	
	public float GetFloat(int columnIndex) {
		// Narrows the double, so values beyond float precision are rounded.
		return (float)GetDouble(columnIndex);
	}

	public void Dispose() {
		Finalize(preparedStatement);
	}
}
