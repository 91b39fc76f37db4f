/*
 * Plain data holders for backup and restore options, with shared settings in the abstract base and
 * location fields in each subclass.
 */
using lannevik.Database;

namespace lannevik.Structure
{
public abstract class BackupRestoreData
{
public DatabaseType database_type;
public bool status;
public bool IsCompressed;
public bool IsCrypted;
public string Keycode;
}

public class BackupData : BackupRestoreData
{
public string Path;
public string Filename;
}

public class RestoreData : BackupRestoreData
{
public string PathFilename;
}
}
