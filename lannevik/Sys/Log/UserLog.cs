/*
 * Keeps a log in one SQLite file with three kinds of table: a Messages table of numbered
 * UserLogData rows filtered by level, an Extended table of named objects stored as XML, and extra
 * tables registered by name through AddLog. A constructor sets the file path; the service-name
 * form also deletes outdated log files first. Open must succeed before anything is stored, because
 * the write methods return without effect while is_open is false. Both counters go on from the row
 * counts read at Open. ReadExtended returns the newest entry for a name, and CompletingStatus and
 * StoreSetting are built on it.
 */
using lannevik.Database;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Types;
using lannevik.Universal;
using lannevik.Xml;
using System;
using System.Collections.Generic;
using System.IO;

namespace lannevik.Sys.Log
{
  //
  //  UserLog
  //
  public class UserLog
  {
    public PathFile path_filename;

    bool is_open;
    /// <summary>
    /// Write(UserLogData) stores a message only when its level compares at or below this value;
    /// only Open(LogLevelToWrite) changes it, so the parameterless Open keeps Fatal.
    /// </summary>
    MsgLogLevel log_level_to_write = MsgLogLevel.Fatal;
    SQLiteConnector sqlite;

    DataTie<UserLogData> user_messages_log;
    int data_index = 0;

    DataTie<UserLogXML> extended_log;
    private int extended_index;

    /// <summary>
    /// Keyed by table name; Dictionary.Add throws on a name that is already registered.
    /// </summary>
    Dictionary<string, UserLogMapping> log_mapping = new Dictionary<string, UserLogMapping>();

    //
    //  Constructors
    //
    public UserLog(string PathFilename)
    {
      // This form neither deletes old files nor builds the path from a service name; the caller
      // gives the full file name.
      path_filename = new PathFile(PathFilename, DirectoryItemTypes.FilesOnly);
      sqlite = new SQLiteConnector(path_filename.PathFilename);
    }

    public UserLog(string ServiceName, int OutdatedDaysLeft)
    {
      //  Create Path & Filename
      string path = Path + Praefix;
      // For ServiceName "Backup" this gives Path + "UserLog_Backup.sqlite" inside the Logs folder.
      path += ServiceName + "." + Extension;
      path_filename = new PathFile(path, DirectoryItemTypes.FilesOnly);

      // Open the SQLite file
      sqlite = new SQLiteConnector(path_filename.PathFilename);

      // Delete services log files which are to old
      CleanUpOldLogfiles(OutdatedDaysLeft);
    }


    //
    //  Open
    //
    public bool Open()
    {
      // Unlike the overload below, this does not create the directory and passes false to the
      // DataTie constructors; any exception is reported as false.
      try
      {
        is_open = sqlite.Open();
        if (!is_open) return false;
        extended_log = new DataTie<UserLogXML>(sqlite, "Extended", false);
        user_messages_log = new DataTie<UserLogData>(sqlite, "Messages", false);
        // Numbering goes on after the rows a reopened file already holds.
        data_index = user_messages_log.CountDocuments();
        extended_index = extended_log.CountDocuments();
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    public bool Open(MsgLogLevel LogLevelToWrite)
    {
      log_level_to_write = LogLevelToWrite;
      try
      {
        // Assure path is created
        lannevik.IO.Directory.CreateFullPath(path_filename.DrivePath);

        // Open sqlite
        is_open = sqlite.Open();
        if (!is_open) return false;

        // Create & open sqlite tables
        user_messages_log = new DataTie<UserLogData>(sqlite, "Messages");
        extended_log = new DataTie<UserLogXML>(sqlite, "Extended");
        data_index = user_messages_log.CountDocuments();
        extended_index = extended_log.CountDocuments();
      }
      catch (Exception)
      {
        return false;
      }

      return true;
    }

    //
    //  Close
    //
    public void Close()
    {
      // Needs a successful Open before it, because both tables are assigned there; the tables are
      // flushed and disposed before the connection they use is closed.
      extended_log.Flush();
      extended_log.Dispose();

      user_messages_log.Flush();
      user_messages_log.Dispose();

      sqlite.Close();
      is_open = false;
    }

    /// <summary>
    /// The table is created if missing, and the returned mapping keeps the DataTie so later Write
    /// calls can reach it by mapping or by name.
    /// </summary>
    public UserLogMapping<T> AddLog<T>(string LogName)
    {
      UserLogMapping<T> mapping;

      // Create DataTie; it stays open for the writes through the mapping
      DataTie<T> sqlite_data = new DataTie<T>(sqlite, LogName);
      {
        // Assure that table does exist
        sqlite_data.CreateTable();

        mapping = new UserLogMapping<T>(sqlite_data, sqlite_data.RowSchema);
        log_mapping.Add(LogName, mapping);
        return mapping;
      }
    }

    /// <summary>
    /// Rows written here get no level filter and no numbering, unlike Write(UserLogData).
    /// </summary>
    public void Write<T>(T Item, DataTie<T> Data)
    {
      if (!is_open) return;
      Data.Add(Item);
    }

    public void Write<T>(T Item, UserLogMapping<T> Mapping)
    {
      Write(Item, Mapping.sqlite_data);
    }

    public void Write<T>(T Item, string LogName)
    {
      // The indexer throws for a name never passed to AddLog; if T differs from the type used in
      // AddLog, the cast gives null and the next line fails.
      UserLogMapping mapping = log_mapping[LogName];
      UserLogMapping<T> userlogmap = mapping as UserLogMapping<T>;
      Write(Item, userlogmap.sqlite_data);
    }
    //
    //  Write
    //
    public void Write(UserLogData Item)
    {
      if (!is_open) return;
      // Rejected messages return before the counter moves, so stored indexes stay without gaps.
      if (Item.MsgLogLevel > log_level_to_write) return;
      // The index is incremented before it is assigned, so the first stored message of a new file
      // gets 1; a message rejected by the level check does not use up a number.
      data_index++;
      Item.Index = data_index;

      user_messages_log.Add(Item);
    }

    public void Write(MsgLogLevel MsgLogLevel, MsgLogResult MsgLogResult, string MsgText, string Module)
    {
      Write(MsgLogLevel, MsgLogResult, MsgText, Module, null);
    }

    public void Write(MsgLogLevel MsgLogLevel, MsgLogResult MsgLogResult, string MsgText, string Module, object Extended)
    {
      // The data_index passed here is only provisional; Write(UserLogData) replaces it with the
      // next counter value.
      UserLogData item = new UserLogData(data_index, MsgLogLevel, MsgLogResult, MsgText, Module, Extended);
      Write(item);
    }

    public List<UserLogData> ListUserLog()
    {
      // Returns every stored message, whatever its level, straight from the Messages table.
      return user_messages_log.GetAll();
    }

    //
    //  WriteExtended
    //
    public void WriteExtended(UserLogXML Item)
    {
      if (!is_open) return;
      // Extended entries keep their own counter, separate from the message index, going on from
      // the rows the file already holds.
      extended_index++;
      Item.Index = extended_index;
      
      extended_log.Add(Item);
    }

    /// <summary>
    /// A null Extended still adds a row, with no XML text.
    /// </summary>
    public void WriteExtended(string Name, object Extended)
    {
      UserLogXML item = new UserLogXML(Name, Extended);
      WriteExtended(item);
    }

    //
    //  ReadExtended
    //
    public T ReadExtended<T>(string Name)
    {
      // A missing entry, XML that cannot be parsed and any thrown exception all give default(T).
      try
      {
        // WriteExtended adds a new row on every call instead of replacing the old one, so the
        // last entry matching the name is the latest.
        List<UserLogXML> items = extended_log.GetAll(null, new QueryItem[]
          {
            new QueryItem("Name", Name)
          } );
        UserLogXML item = items.Count == 0 ? null : items[items.Count - 1];
        if (item == null) return default(T);
        XmlNode? sobj = XmlParser.ParseIt(item.Extended);
        if (sobj == null) return default(T);
        return sobj.ToInstance<T>();
      }
      catch (Exception)
      {
        return default(T);
      }
    }

    //
    //  Functions for Settings
    //
    public void StoreSetting(object Setting)
    {
      WriteExtended("Setting", Setting);
    }

    //
    //  Cleanup
    //
    void CleanUpOldLogfiles(int OutdatedDaysLeft)
    {
      // Zero turns the cleanup off.
      if (OutdatedDaysLeft == 0)
        return;

      // Moves the limit back by OutdatedDaysLeft; with 30, files whose time is at or before the
      // moment 30 days ago are deleted.
      TimeStamp outdated = TimeStamp.Now;
      outdated.Sub(0,0, OutdatedDaysLeft, 0, 0, 0); ;

      Logger.Write(MsgLogLevel.Normal, "Log", "Cleanup user logfiles initiated ...");
      // The pattern "UserLog_*.sqlite" matches the log files of every service in the folder,
      // including this service's own file; Item2 holds the files found.
      var dirlist = lannevik.IO.Directory.ListDirectoryItems(path_filename.DrivePath, Praefix + "*." + Extension, DirectoryItemTypes.FilesOnly);
      List<DirectoryItem> delete_list = dirlist.Item2;
      foreach(var dir_item in delete_list)
      {
        if (dir_item.Time <= outdated)
        {
          // A failed delete is only logged, and the loop goes on with the remaining files.
          if (lannevik.IO.File.Delete(dir_item.PathFilename))
            Logger.Write(MsgLogLevel.Normal, "Log", "User logfile successfully removed: " + dir_item.PathFilename);
          else
            Logger.Write(MsgLogLevel.Normal, "Log", "User logfile removing failed: " + dir_item.PathFilename);
        }
      }
      Logger.Write(MsgLogLevel.Normal, "Log", "User logfile Cleanup done.");
    }

    //
    //  Properties
    //
            static public string Path { get
      {
        string path;
        // Services log under the common application data folder, other programs under the user's
        // documents; both end in a Logs subfolder.
        if (lannevik.Framework.SettingBase.IsService)
        {
          path = SpecialPathes.CommonAppDataLannevikAppNamePath;
        }
        else
          path = SpecialPathes.DocumentsLannevikAppNamePath;
        path += @"Logs\";
        return path;
      } }

    static public string Praefix
    {
      get { return @"UserLog_"; }
    }

    static public string Extension
    {
      get { return "sqlite"; }
    }

    public string PathFilename { get
      {
        return path_filename.PathFilename;
      } }

    /// <summary>
    /// Stored as an Extended entry named "CompletingStatus"; the getter gives Undefined when none
    /// exists or reading fails.
    /// </summary>
    public MsgLogResult CompletingStatus
    {
      get
      {
        try
        {
          var completion = ReadExtended<UserLogCompletionStatus>("CompletingStatus");
          if (completion == null)
            return MsgLogResult.Undefined;
          return completion.CompletionStatus;
        }
        catch (Exception)
        {
          return MsgLogResult.Undefined;
        }
      }

      set
      {
        // Each set adds a new row rather than replacing one; the getter reads the newest.
        WriteExtended("CompletingStatus", new UserLogCompletionStatus(value));
      }
    }
  }

  //
  // UserLogData
  //
  public class UserLogData : RecordBase
  {
    //  Data

    public int     Index;                  // = Primary Key
    internal int     ListViewIndex;          // ListView Index
    public string  Timestamp;
    public MsgLogLevel MsgLogLevel;     // Row Level: Error, Warning, Information
    public string  MsgText;                // Message text

    public string  ModuleID;               // Module caller name
    public string  Extended;               // Extended Data

    public object  Tag;

    //
    //  Constructors
    //
    public UserLogData()
    { }

    // A message for a log list; Index -1 as in the unnumbered form below.
    public UserLogData(object LogMsg, MsgLogLevel type = MsgLogLevel.Information)
      : this(-1, type, LogMsg, null)
    { }

    /// <summary>
    /// Timestamp is taken at construction and kept as a formatted string; MsgText is stored through
    /// ToString, so a null MsgText throws.
    /// </summary>
    public UserLogData(int Index, MsgLogLevel MsgLogLevel, object MsgText, string ModuleID)
    {
      TimeStamp now = TimeStamp.Now;

      this.Index = Index;
      this.Timestamp = now.ToString(lannevik.Types.TimeStamp.Formats.DateTime);
      this.MsgLogLevel = MsgLogLevel;
      this.MsgText = MsgText.ToString();
      this.ModuleID = ModuleID;
    }

    public UserLogData(int Index, MsgLogLevel MsgLogLevel, object MsgText, string ModuleID, TimeStamp TimeStamp)
    {

      this.Index = Index;
      this.Timestamp = TimeStamp.ToString(lannevik.Types.TimeStamp.Formats.DateTime);
      this.MsgLogLevel = MsgLogLevel;
      this.MsgText = MsgText.ToString();
      this.ModuleID = ModuleID;
    }

    public UserLogData(int Index, MsgLogLevel MsgLogLevel, MsgLogResult MsgLogResult, 
      object MsgText, string ModuleID, object Extended)
      : this(Index, MsgLogLevel, MsgText,  ModuleID)
    {
      // Extended objects are stored as their XML text, so any serializable object fits one string
      // column.
      if(Extended != null)
      {
        XmlNode xml = new XmlNode(null, Extended, true);
        this.Extended = xml.ToString();
      }
    }

    public UserLogData(MsgLogLevel MsgLogLevel, object MsgText, string ModuleID, TimeStamp? TimeStamp=null, object? Extended = null)
    {
      // -1 marks an unnumbered message; Write(UserLogData) sets the real index when it stores it.
      Index = -1;
      if (TimeStamp == null)
        this.Timestamp = lannevik.Types.TimeStamp.Now.ToString(lannevik.Types.TimeStamp.Formats.DateTime);
      else
        this.Timestamp = TimeStamp.ToString(lannevik.Types.TimeStamp.Formats.DateTime);

      this.MsgLogLevel = MsgLogLevel;
      this.MsgText = MsgText.ToString();
      this.ModuleID = ModuleID;

      if (Extended != null)
      {
        XmlNode xml = new XmlNode(null, Extended, true);
        this.Extended = xml.ToString();
      }
    }

    public bool IsUpdate { get; set; } = false;

  }

  //
  //  UserLogMapping
  //
  public abstract class UserLogMapping
  {
    /// <summary>
    /// The schema is kept in the non-generic base so log_mapping can hold mappings for any row
    /// type.
    /// </summary>
    public ColumnsSchema schema;

    protected UserLogMapping()
    {
    }
  }

  public class UserLogMapping<T> : UserLogMapping
  {
    public DataTie<T> sqlite_data;

    public UserLogMapping(DataTie<T> Data, ColumnsSchema Schema)
    {
      sqlite_data = Data;
      schema = Schema;
    }
  }

  //
  // UserLogXML
  //
  public class UserLogXML : RecordBase
  {
    //  Data
    public int    Index;              // = Primary Key
    public string Name;               // Entry name
    public string Extended;           // xml serialized object

    public UserLogXML()
    { }

    public UserLogXML(string Name, object? Object)
    {
      this.Name = Name;
      if (Object != null)
      {
        var xml = new XmlNode(null, Object, true);
        Extended = xml.ToString();
      }
    }

    public T GetObject<T>()
    {
      // Reverses the constructor's serialization, turning the stored XML text back into an object
      // of type T.
      XmlNode node =  XmlNode.FromString(Extended);
      return node.ToInstance<T>();
    }
  }

  //
  //  UserLogCompletionStatus
  //
  public class UserLogCompletionStatus
  {
    /// <summary>
    /// Stays Undefined when built without a status.
    /// </summary>
    public MsgLogResult CompletionStatus = MsgLogResult.Undefined;

    public UserLogCompletionStatus()
    {
    }

    public UserLogCompletionStatus(MsgLogResult Status)
    {
      CompletionStatus = Status;
    }
  }
}
