/*
 * Enumerates four server types: MS_SQL_Server, MS_Jet_Engine, Oracle and DSN.
 */
namespace lannevik.Database.ODBC
    {
    public enum ServerTypes { MS_SQL_Server, MS_Jet_Engine, Oracle, DSN }
    }
