namespace lannevik.Database
{
  /// <summary>
  /// Kind of store a backup or restore (BackupRestoreData) works on.
  /// </summary>
  public enum DatabaseType
  {
    MongoDB,
    SQLite,
    SeOS,
    DoMOS
  }
}
