/*
 * Base for the SQLCipher wrappers: it declares the native sqlite3 entry points and result codes
 * that SqliteConnection and SqliteReader call. Prepare compiles SQL into a statement handle and
 * throws with the library's error text on failure, and Finalize releases a handle. Subclasses use
 * these helpers instead of calling prepare and finalize directly.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using UnityEngine;

public class SqliteBase {
	
	/// <summary>
	/// sqlite3 return codes: OK for success, ROW when a step produced a row, DONE when a statement
	/// has finished.
	/// </summary>
	protected const int SQLITE_OK   = 0;
	protected const int SQLITE_ROW  = 100;
	protected const int SQLITE_DONE = 101;

	/// <summary>
	/// Values returned by sqlite3_column_type; SqliteReader compares against SQLITE_NULL.
	/// </summary>
	protected const int SQLITE_INTEGER = 1;
	protected const int SQLITE_FLOAT   = 2;
	protected const int SQLITE_TEXT    = 3;
	protected const int SQLITE_BLOB    = 4;
	protected const int SQLITE_NULL    = 5;
	
	/// <summary>
	/// Every entry point is resolved from the native sqlcipher library, so that library must be
	/// present on each platform.
	/// </summary>
	private const string dllimport = "sqlcipher";
	
	[DllImport(dllimport, EntryPoint="sqlite3_open")]
	protected static extern int sqlite3_open(string filename, out IntPtr db);

	[DllImport(dllimport, EntryPoint="sqlite3_close")]
	protected static extern int sqlite3_close(IntPtr db);
	
	[DllImport(dllimport, EntryPoint="sqlite3_prepare_v2")]
	protected static extern int sqlite3_prepare_v2(IntPtr db, string zSql, int nByte, out IntPtr ppStmpt, IntPtr pzTail);

	[DllImport(dllimport, EntryPoint="sqlite3_step")] 
	protected static extern int sqlite3_step(IntPtr stmHandle);

	[DllImport(dllimport, EntryPoint="sqlite3_finalize")] 
	protected static extern int sqlite3_finalize(IntPtr stmHandle);

	[DllImport(dllimport, EntryPoint="sqlite3_errmsg")] 
	protected static extern IntPtr sqlite3_errmsg(IntPtr db);

	[DllImport(dllimport, EntryPoint="sqlite3_column_count")] 
	protected static extern int sqlite3_column_count(IntPtr stmHandle);
	
	[DllImport(dllimport, EntryPoint="sqlite3_column_name")] 
	protected static extern IntPtr sqlite3_column_name(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_type")] 
	protected static extern int sqlite3_column_type(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_int")] 
	protected static extern int sqlite3_column_int(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_text")] 
	protected static extern IntPtr sqlite3_column_text(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_double")] 
	protected static extern double sqlite3_column_double(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_blob")] 
	protected static extern IntPtr sqlite3_column_blob(IntPtr stmHandle, int iCol);

	[DllImport(dllimport, EntryPoint="sqlite3_column_bytes")] 
	protected static extern int sqlite3_column_bytes(IntPtr stmHandle, int iCol);

	/// <summary>
	/// Returns a statement handle that the caller must release with Finalize.
	/// </summary>
	protected static IntPtr Prepare(IntPtr db, string query) {
		IntPtr stmHandle;
		// UTF-8 だと文字数と Byte数が ずれる問題の回避 JPN-9936
		var len = Encoding.GetEncoding("UTF-8").GetByteCount(query);
		// nByte counts bytes, not characters: a query containing "あ" has one character but three
		// UTF-8 bytes, so passing the character count would cut the SQL short.
		if (sqlite3_prepare_v2(db, query, len, out stmHandle, IntPtr.Zero) != SQLITE_OK) {
			var errMsg = sqlite3_errmsg(db);
			throw new Exception(Marshal.PtrToStringAnsi(errMsg));
		}
		return stmHandle;
	}

	/// <summary>
	/// A zero handle is skipped, so a statement that never prepared can be passed in without error.
	/// </summary>
	protected static void Finalize(IntPtr stmHandle) {
		if (stmHandle == IntPtr.Zero) {
			return;
		}
		if (sqlite3_finalize(stmHandle) != SQLITE_OK) {
			throw new Exception("Could not finalize SQL statement.");
		}
	}
}
