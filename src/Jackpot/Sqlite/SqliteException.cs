/*
 * Exception subclass in the Sqlite namespace that carries only a message string.
 */
using System;

namespace Jackpot.Sqlite {
    public class SqliteException : Exception {
        public SqliteException(string message) : base(message) {}
    }
}
