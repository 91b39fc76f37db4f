/*
 * Keeps the application's settings in two stores. The first is an index file behind
 * PersistentSetting, which ApplicationOptions reads and writes under string keys. The second is
 * the SeOS store PersistenceSeOS, which holds window positions, control layouts, hotkeys and
 * time-stamped lists such as the recent-used list. Initialize rebuilds and compacts the SeOS
 * store, opens PersistentSetting once, and loads the recent-used list and language info;
 * ReleaseSettings closes both, so ApplicationOptions calls made between them nest inside that
 * outer Open. Each SeOS user connects and disconnects around its own operation. ImportOldDoMOS
 * copies data from an older PureDoMOS config into these stores, then renames that file to a
 * ".saved" name so later calls skip the import.
 */
using lannevik.Basic;
using lannevik.Database;
using lannevik.Framework;
using lannevik.Interface;
using lannevik.IO;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Types;
using lannevik.Universal;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using File = lannevik.IO.File;

namespace lannevik.Framework
{
  using Text = lannevik.Types.Text;
  public static partial class Persistence
  {
    /// <summary>
    /// Location of the older PureDoMOS config; ImportOldDoMOS and ConnectOld strip a "DEBUG\"
    /// segment from it and treat "&lt;path&gt;.saved" as the sign that the import already ran.
    /// </summary>
    static readonly string old_DoMOS_path_filename = SpecialPathes.UserProfileAppDataAppNameConfig;
    /// <summary>
    /// Collection in the old PureDoMOS config from which the Load overloads taking a PureDoMOS read
    /// records.
    /// </summary>
    static readonly string app_collection_name = "AppOptions";

    /// <summary>
    /// Path of the SeOS store; LoadFromFile reads the same SpecialPathes entry.
    /// </summary>
    public static readonly string SeOSPathFilename = SpecialPathes.UserProfileAppDataAppNameCfg;
    /// <summary>
    /// Shared, reference-counted index behind ApplicationOptions; Initialize opens it once and
    /// ReleaseSettings closes it again.
    /// </summary>
    internal static readonly PersistentSettings PersistentSetting = new PersistentSettings("PersistentSetting");

    /// <summary>
    /// Set by Initialize and null until then.
    /// </summary>
    public static RecentUsedList RecentUsed;
    public static LanguageInfoRecord LanguageInfo;
    /// <summary>
    /// Made with the class, so that FormAndControls, HotkeySettings and TimedList find the store in
    /// every program; Initialize makes it anew and compacts it.
    /// </summary>
    public static Database.SeOS PersistenceSeOS = new Database.SeOS(SeOSPathFilename, Logger.Logfile);

    public class ApplicationOptions
    {
      /// <summary>
      /// Wrapper that lets SaveValue and LoadValue keep plain values, value types included, as an
      /// object, so a missing entry shows up as a null wrapper.
      /// </summary>
      class ValueContainer<T>
      {
        public T Value;
      }

      /// <summary>
      /// Open and Close bracket the write. While Initialize's outer Open is active they only change
      /// the nesting count; otherwise Close writes the index out, makes a timed backup and drops
      /// the lock file.
      /// </summary>
      public static void Save(string UID, object OptionsObject)
      {
        PersistentSetting.Open();

        PersistentSetting[UID] = OptionsObject;

        PersistentSetting.Close();
      }

      public static void Save<T>(string UID, T OptionsObject)
      {
        PersistentSetting.Open();

        PersistentSetting[UID] = OptionsObject;

        PersistentSetting.Close();
      }

      /// <summary>
      /// Keys the entry by the simple type name: Save(new LanguageInfoRecord()) writes under
      /// "LanguageInfoRecord", the key Load&lt;LanguageInfoRecord&gt;() reads.
      /// </summary>
      public static void Save<T>(T OptionsObject)
      {
        Save(typeof(T).Name, OptionsObject);
      }

      /// <summary>
      /// Close runs in finally even when the cast throws, and that exception reaches the caller.
      /// With AutoDefaultValue set, a null entry is replaced by a fresh instance from
      /// Generics.Creator, and a RecordBase gets UID so that a later Save lands under the same key.
      /// With AutoDefaultValue false the caller sees null.
      /// </summary>
      public static T Load<T>(string UID, bool AutoDefaultValue = true)
      {
        T result;

        PersistentSetting.Open();

        try
        {
          result = (T)PersistentSetting[UID];
        }
        finally
        {
          PersistentSetting.Close();
        }

        if (result == null & AutoDefaultValue == true)
        {
          result = Generics.Creator.Create<T>();

          if (result is RecordBase)
            (result as RecordBase).UID = UID;
        }

        return result;
      }

      /// <summary>
      /// Unlike the overload above, any exception from the lookup or cast is swallowed and
      /// DefaultValue is returned. The return inside catch still runs the finally, so the index is
      /// closed. ListRecentUsedItems reads its enum mode this way.
      /// </summary>
      public static T Load<T>(string UID, T DefaultValue)
      {
        T result;

        PersistentSetting.Open();

        try
        {
          result = (T)PersistentSetting[UID];
        }
        catch (Exception)
        {
          return DefaultValue;
        }
        finally
        {
          PersistentSetting.Close();
        }

        if (result == null)
          return DefaultValue;

        return result;
      }

      public static T Load<T>()
      {
        return Load<T>(typeof(T).Name);
      }

      /// <summary>
      /// Reads a ValueContainer&lt;T&gt; with AutoDefaultValue off, so a missing key gives
      /// DefaultValue rather than a created wrapper holding default(T). For example, after
      /// SaveValue("Zoom", 2), LoadValue&lt;int&gt;("Zoom") returns 2 and
      /// LoadValue&lt;int&gt;("Other", 1) returns 1.
      /// </summary>
      public static T LoadValue<T>(string UID, T DefaultValue = default)
      {
        var wrap = Load<ValueContainer<T>>(UID, false);

        if (wrap == null)
          return DefaultValue;

        return wrap.Value;
      }

      public static void SaveValue<T>(string UID, T Value)
      {
        Save<ValueContainer<T>>(UID, new ValueContainer<T>() { Value = Value });
      }

      /// <summary>
      /// PersistentSettings.Backup closes the index fully, copies the file and reopens it to its
      /// earlier nesting depth.
      /// </summary>
      public static CommonStatus Backup(string PathFilename)
      {
        return PersistentSetting.Backup(PathFilename);
      }

      public static CommonStatus Restore(string PathFilename)
      {
        return PersistentSetting.Restore(PathFilename);
      }
    }

    /// <summary>
    /// A ".saved" file beside the old config means the import already ran. Once connected, the old
    /// recent-used list goes into PersistenceSeOS and the old PersistenceData blob into
    /// PersistentSetting, then the old file is renamed to the ".saved" name. An exception escaping
    /// these steps is swallowed before the rename, so the import is tried again on the next call.
    /// </summary>
    public static void ImportOldDoMOS()
    {
      // Removes the segment anywhere in the path: "C:\App\DEBUG\x.config" becomes
      // "C:\App\x.config".
      Text p = new Text(old_DoMOS_path_filename).Replace(@"DEBUG\","");
      Text old_DoMOS_saved = p + ".saved";

      if (File.FileExists(old_DoMOS_saved))
      {
        return;
      }

      PureDoMOS DoMOS = ConnectOld();

      try
      {
        if (DoMOS != null)
        {
          LoadOldRecentUsedList(PersistenceSeOS, DoMOS);

          LoadOldPersistenceData(DoMOS);

          DoMOS.Disconnect();

          File.Rename(p, old_DoMOS_saved);
        }
        else
        {
          Logger.Write(MsgLogLevel.Trouble, "ImportOldDoMOS", "Opening old DoMOS-Config failed!");
        }
      }
      catch (Exception)
      {

      }
    }

    /// <summary>
    /// Gives back a connected PureDoMOS only when the old config exists and has no ".saved" marker;
    /// a failed Connect or an exception yields null. The caller owns the connection and disconnects
    /// it.
    /// </summary>
    static PureDoMOS ConnectOld()
    {
      Text p = new Text(old_DoMOS_path_filename).Replace(@"DEBUG\", "");
      Text old_DoMOS_saved = p + ".saved";

      if (File.FileExists(p) && !File.FileExists(old_DoMOS_saved))
      {
        try
        {
          PureDoMOS DoMOS = new PureDoMOS(p, false);

          if (DoMOS.Connect("ImportOldDoMOS") == PureDoMOS.Success)
            return DoMOS;
        }
        catch (Exception)
        {
          return null;
        }
      }

      return null;
    }

    /// <summary>
    /// AddCollection supplies the id of "AppOptions", and GetOne fetches the record with that UID.
    /// A missing record or any exception gives null, which the overload below turns into its
    /// DefaultValue.
    /// </summary>
    public static T Load<T>(PureDoMOS DoMOS, string UID) where T : RecordBase
    {
      try
      {
        long CID = DoMOS.AddCollection(app_collection_name);

        var dat = DoMOS.GetOne<T>(CID, UID);

        if (dat.DataItem != null)
          return dat.DataItem;
      }
      catch (Exception)
      {

      }

      return default(T);
    }

    public static T Load<T>(PureDoMOS DoMOS, string UID, T DefaultValue) where T : RecordBase
    {
      T result = Load<T>(DoMOS, UID);

      if (result == null)
        return DefaultValue;

      return result;
    }

    /// <summary>
    /// Copies one record, keyed by the type's simple name, from the old config into
    /// ApplicationOptions under the same key. It depends on ConnectOld, so it finds nothing once
    /// ImportOldDoMOS has renamed the old file. The finally block disconnects on every path after a
    /// successful connection.
    /// </summary>
    public static void ImportOldSetting<T>() where T : RecordBase
    {
      PureDoMOS DoMOS = ConnectOld();

      if (DoMOS == null)
        return;

      string uid = typeof(T).Name;

      try
      {
        T dat = Load<T>(DoMOS, uid);

        if (dat == null)
          return;

        ApplicationOptions.Save(uid, dat);

        Logger.Write(MsgLogLevel.Info, "ImportOldSetting", "Imported setting: " + uid);

        return;
      }
      catch (Exception)
      {

      }
      finally
      {
        Logger.Write(MsgLogLevel.Trouble, "ImportOldSetting", "Import failed: " + uid);

        DoMOS.Disconnect();
      }
    }

    /// <summary>
    /// Copies every TimedItem from the old "recent_used_list" collection into the SeOS
    /// "RecentUsedList" collection, which is the name RecentUsedList uses by default. Items are
    /// stored as read, time stamps included. It returns before touching SeOS if the old collection
    /// is absent, its id is 0 or the read fails.
    /// </summary>
    static void LoadOldRecentUsedList(Database.SeOS SeOS, PureDoMOS DoMOS)
    {
      Logger.Write(MsgLogLevel.Info, "ImportOldDoMOS", "Importing recent used list...");

      string old_collection_name = "recent_used_list"; // RecentUsedList-collection's UID in PureDoMOS
      string new_collection_name = "RecentUsedList"; // RecentUsedList-collection's UID in SeOS

      if (!DoMOS.ListCollections().Contains(old_collection_name))
        return;

      long CID = DoMOS.GetCollectionId(old_collection_name);

      if (CID == 0)
        return;

      var old_items = DoMOS.GetAll<TimedList<RecentUsedItem>.TimedItem>(CID);

      if (old_items.Status != PureDoMOS.Success)
      {
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "Import failed!");

        return;
      }

      if (SeOS.Connect(null) != SeOS.Success)
      {
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "Import failed!");

        return;
      }

      try
      {
        var coll = SeOS.ListCollectionNames();

        // Added before GetCollection so that the lookup also finds the collection on a store where
        // RecentUsedList has not yet made it.
        SeOS.AddCollection(new_collection_name);

        var new_collection = SeOS.GetCollection(new_collection_name);

        // The exception goes to the catch below, which logs it, and the finally still disconnects.
        if (new_collection.Status != SeOS.Success)
          throw new Exception();

        foreach (TimedList<RecentUsedItem>.TimedItem rec in old_items.DataItems)
        {
          new_collection.Collection.Store<TimedList<RecentUsedItem>.TimedItem>(rec);
        }
      }
      catch (Exception)
      {
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "Import failed!");
      }
      finally
      {
        SeOS.Disconnect();
      }
    }

    /// <summary>
    /// Shape of the old "PersistenceData" entry: its raw bytes, which LoadOldPersistenceData
    /// decodes.
    /// </summary>
    public class Blob : RecordBase
    {
      public byte[] Data;
    }

    /// <summary>
    /// Decodes the old blob as XML shaped like PersistenceData, keyed by the string built from
    /// CreditsBase.Scramble, OS.UID and WindowsUser.UID. On success the record is saved through
    /// ApplicationOptions. An empty blob or a decode error leaves both stores untouched.
    /// </summary>
    static void LoadOldPersistenceData(PureDoMOS DoMOS)
    {
      Logger.Write(MsgLogLevel.Info, "ImportOldDoMOS", "Importing persistence data...");

      PersistenceData result;

      Blob blob = Load<Blob>(DoMOS, "PersistenceData");

      if (blob == null || blob.Data == null || blob.Data.Length == 0)
      {
        Logger.Write(MsgLogLevel.Info, "Load:", "BLOB is NULL!");
        return;
      }

      MemoryStream ms = new MemoryStream(blob.Data);

      ms.Position = 0;

      Logger.Write(MsgLogLevel.Info, "Persistence", "Load " + blob.Data.Length.ToString() + " bytes.");

      CommonStatus rc; try
      {
        // The encoding types depend on CreditsBase.Name: one name adds Coding.KSR to
        // Coding.DefaultEncodingsTypes.
        if (CreditsBase.Name != "KeystrokeR")
        {

          (rc, result) = IO.Xml.XmlReader.Read<PersistenceData>(ms, Coding.DefaultEncodingsTypes,
            Xml.XmlParserMode.Natural, CreditsBase.Scramble + OS.UID + WindowsUser.UID);
        }
        else
          (rc, result) = IO.Xml.XmlReader.Read<PersistenceData>(ms, Coding.DefaultEncodingsTypes + (int)Coding.KSR,
            Xml.XmlParserMode.Natural, CreditsBase.Scramble + OS.UID + WindowsUser.UID);
      }
      catch (Exception X)
      {
        // A decode exception is turned into DecodeError, so the branch below reports a failure
        // instead of using a null result.
        result = null;
        rc = CommonStatus.DecodeError;

        Logger.WriteExeption("Persistence", X);
      }

      if (rc == PureDoMOS.Success)
      {
        Logger.Write(MsgLogLevel.Info, "Persistence", "Import done.");
        // Machine, MainPart and Grant are copied into MachineId, MainPartApp and GrantOptions
        // before saving, so the saved record carries the values in those fields as well.
        result.Code.MachineId = result.Code.Machine;
        result.Code.MainPartApp = result.Code.MainPart;
        result.Code.GrantOptions = result.Code.Grant;
        result.Save();
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "Import done.");
      }
      else
      {
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "Import failed!");
      }
    }

    /// <summary>
    /// Replaces the SeOS store made with the class and compacts it; a failed compaction is only
    /// logged. PersistentSetting is then opened and left open, which keeps its counter above zero
    /// until ReleaseSettings, so later ApplicationOptions Open/Close pairs only change the count.
    /// RecentUsed and LanguageInfo come last because both read from the stores set up above.
    /// </summary>
    public static void Initialize()
    {
      PersistenceSeOS = new Database.SeOS(SeOSPathFilename, Logger.Logfile);

      Database.SeOS.ExecState state = PersistenceSeOS.Compact();

      if (state == PersistenceSeOS.Success)
        Logger.Write(MsgLogLevel.Info, "Persistence", "SeOS Compacting done.");
      else
        Logger.Write(MsgLogLevel.Trouble, "Persistence", "SeOS Compacting failed.");

      PersistentSetting.Open();

      RecentUsed = new RecentUsedList("RecentUsedList");
      LanguageInfo = ApplicationOptions.Load<LanguageInfoRecord>();
    }

    /// <summary>
    /// Balances the Open in Initialize. If no other Open is pending, the counter drops to zero and
    /// the index is written out and backed up.
    /// </summary>
    public static void ReleaseSettings()
    {
      Logger.Write(MsgLogLevel.Info, "Persistence", "Releasing settings...");

      PersistentSetting.Close();

      PersistenceSeOS.Disconnect();
    }

    /// <summary>
    /// Reads the Cfg file through a chain of streams. The byte order mark is skipped on the raw
    /// file, then the rest is decrypted with the key string built from CreditsBase.Scramble, OS.UID
    /// and WindowsUser.UID, and then decompressed before XML parsing; the wrappers must stay in
    /// this order. Any failure in opening, decoding or parsing yields an empty PersistenceData. The
    /// local mutex is released after the stream is closed.
    /// </summary>
    public static PersistenceData LoadFromFile()
    {
      PersistenceData result = new PersistenceData();

      string path_filename = SpecialPathes.UserProfileAppDataAppNameCfg;

      Stream stream = null;

      try
      {
        Setting.Locking.WaitForLocalMutex();

        stream = File.OpenRead(path_filename);

        DefaultsStream.SkipByteOrderMark(stream);

        stream = new DecryptStream(stream, CreditsBase.Scramble + OS.UID + WindowsUser.UID);
        stream = new DecompressStream(stream);

        Xml.XmlParser parser = new Xml.XmlParser(stream, Xml.XmlParserMode.Natural);

        result = parser.ParseNode().ToInstance<PersistenceData>();
      }
      catch (Exception)
      {
        result = new PersistenceData();
      }
      finally
      {
        // Closes whichever stream was assigned last, and ignores errors from Close so the mutex
        // below is still released.
        try
        {
          if (stream != null)
            stream.Close();
        }
        catch (Exception)
        {

        }
      }

      Setting.Locking.ReleaseLocalMutex();

      return result;
    }

    public class FirstRunRecord : RecordBase
    {
      public bool ShowAlways = true;
      public string FirstRunVersion = "";
    }

    public class HotkeySetting : LUIDRecordBase
    {
      public List<lannevik.Keyboard.HotkeyMethodAssignment> HotkeyAssigments;
    }

    /// <summary>
    /// Stores one hotkey assignment list per LUID in the "HotKeysSettings" collection, connecting
    /// and disconnecting around each call.
    /// </summary>
    public class HotkeySettings
    {
      static string collection_name = "HotKeysSettings";

      /// <summary>
      /// Update is keyed by LUID, so the entry for that LUID is written; a failed connection is
      /// logged and the save is dropped.
      /// </summary>
      public static void Save(long LUID, List<lannevik.Keyboard.HotkeyMethodAssignment> HotkeyAssigments)
      {
        if (PersistenceSeOS.Connect("HotkeySettings→Save") != PersistenceSeOS.Success)
        {
          Logger.Write(MsgLogLevel.Trouble, "HotkeySettings", "Connecting persistence database failed!");
          return;
        }

        PersistenceSeOS.AddCollection(collection_name);

        HotkeySetting setting = new HotkeySetting() { LUID = LUID, HotkeyAssigments = HotkeyAssigments };

        PersistenceSeOS.Update<HotkeySetting>(collection_name, LUID, setting);

        PersistenceSeOS.Disconnect();
      }

      /// <summary>
      /// Returns null when the store cannot be connected, but an empty list when no entry exists or
      /// the read throws, so callers can tell the two cases apart.
      /// </summary>
      public static List<lannevik.Keyboard.HotkeyMethodAssignment> Load(long LUID)
      {
        if (PersistenceSeOS.Connect("HotkeySettings→List") != PersistenceSeOS.Success)
        {
          Logger.Write(MsgLogLevel.Trouble, "ApplicationOptions", "Connecting persistence database failed!");
          return null;
        }

        try
        {
          PersistenceSeOS.AddCollection(collection_name);

          HotkeySetting setting = PersistenceSeOS.GetOne<HotkeySetting>(collection_name, LUID).Item2;

          if (setting != null)
            return setting.HotkeyAssigments;
        }
        catch (Exception)
        {

        }
        finally
        {
          PersistenceSeOS.Disconnect();
        }

        return new List<lannevik.Keyboard.HotkeyMethodAssignment>();
      }
    }

    public static class FormAndControls
    {
      static readonly string collection_name = "PersistenceFormItems";

      /// <summary>
      /// Runs once, before the first member is used, and makes sure the "PersistenceFormItems"
      /// collection exists; FormPosRestore relies on this, since unlike FormPosSave it does not
      /// call AddCollection.
      /// </summary>
      static FormAndControls()
      {
        if (PersistenceSeOS.Connect() != PersistenceSeOS.Success)
        {
          Logger.Write(MsgLogLevel.Trouble, "FormAndControls", "Connecting persistence database failed!");
          return;
        }

        PersistenceSeOS.AddCollection(collection_name);
        PersistenceSeOS.Disconnect();
      }

      /// <summary>
      /// Minimized forms are skipped, so a minimized position never replaces the last usable one.
      /// The record is found by the form's Name or made new, and it receives the current control
      /// layout, the virtual screen size and scale, and the window state.
      /// </summary>
      public static void FormPosSave(Form Form)
      {
        if (Form.WindowState == FormWindowState.Minimized)
          return;

        string form_name = Form.Name;

        if (PersistenceSeOS.Connect("FormPosSave") != PersistenceSeOS.Success)
        {
          Logger.Write(MsgLogLevel.Trouble, "FormPosSave", "Connecting persistence database failed!");
          return;
        }

        QueryItem name = new QueryItem("Name", form_name);

        PersistenceSeOS.AddCollection(collection_name);

        var fi = PersistenceSeOS.GetOne<FormItem>(collection_name, name);

        FormItem pio = fi.Item2;

        if (pio == null)
        {
          pio = new FormItem();
          pio.Name = form_name;
        }

        FormItem.SaveControls(Form, pio.PersistenceControlItems);

        // FormPosRestore compares these values with the current screen to decide whether the
        // stored bounds still apply.
        pio.ScreenData = new ScreenData();

        pio.ScreenData.width = SystemInformation.VirtualScreen.Width;
        pio.ScreenData.height = SystemInformation.VirtualScreen.Height;
        pio.ScreenData.scale = Dialog.ScreenSacling.ScreenScaleFactorX;

        int state = (int)Form.WindowState;

        pio.State = state;

        // Bounds are only taken from a normal window. For a maximized form the record keeps its
        // earlier bounds (zeros for a new record), and these are what a later restore to Normal
        // uses.
        if (Form.WindowState != FormWindowState.Maximized)
        {
          pio.Top = Form.Top;
          pio.Left = Form.Left;
          pio.Width = Form.Width;
          pio.Height = Form.Height;
        }

        PersistenceSeOS.Update<FormItem>(collection_name, pio.LUID, pio);

        PersistenceSeOS.Disconnect();
      }

      /// <summary>
      /// EnabledZoomAlllowed and ResizeVirtualSize both equal 10 (8 | 2) and so contain the Enabled
      /// bit. FormPosRestore tests (mode &amp; Enabled), which is non-zero for Enabled,
      /// EnabledZoomAlllowed and ResizeVirtualSize, and zero for Disabled (1) and CenterScreen (4).
      /// </summary>
      [Flags]
      public enum FormResizeMode
      {
        Disabled = 1,
        Enabled = 2,
        CenterScreen = 4,
        EnabledZoomAlllowed = 8 | 2,
        ResizeVirtualSize = EnabledZoomAlllowed
      }

      /// <summary>
      /// Restores with a minimized state forced to Normal, then lets DoEvents process the resulting
      /// window messages before returning.
      /// </summary>
      public static FormItem FormPosRestore(Form Form, FormResizeMode ResizeMode)
      {
        FormItem pio = FormPosRestore(Form, ResizeMode, true);

        Application.DoEvents();

        return pio;
      }

      /// <summary>
      /// Stored bounds are used only when a record exists and was saved with the same virtual
      /// screen width, height and scale. When pio is null the &amp;&amp; chain stops before
      /// pio.ScreenData is read. Otherwise the form is fitted or centered. Returns the stored
      /// record, or null on a connection failure, a missing record or an exception.
      /// </summary>
      public static FormItem FormPosRestore(Form Form, FormResizeMode ResizeMode, bool ForceVisibleWindowState)
      {
        int width = 0, height = 0, left = 0, top = 0;
        // The minimum size, read before anything changes, is the lower bound for the size applied
        // below.
        int wid = Form.MinimumSize.Width;
        int hgh = Form.MinimumSize.Height;

        try
        {
          string form_name = Form.Name;

          if (PersistenceSeOS.Connect("FormPosRestore") != PersistenceSeOS.Success)
          {
            Logger.Write(MsgLogLevel.Trouble, "FormPosRestore", "Connecting persistence database failed!");
            return null;
          }

          QueryItem name = new QueryItem("Name", form_name);

          var fi = PersistenceSeOS.GetOne<FormItem>(collection_name, name);

          FormItem pio = fi.Item2;

          PersistenceSeOS.Disconnect();

          bool detected = false;
          int state = (int)FormWindowState.Normal;

          if (pio != null)
          {
            state = pio.State;
            top = pio.Top;
            left = pio.Left;
            width = pio.Width;
            height = pio.Height;

            detected = true;
          }
          else
          {
            top = Form.Top;
            left = Form.Left;
            width = Form.Width;
            height = Form.Height;
          }

          // If no stored item located or width or height is unspecified

          int virtualWidth = SystemInformation.VirtualScreen.Width;
          int virtualHeight = SystemInformation.VirtualScreen.Height;

          // A stored height or state of -1 counts as no usable record.
          detected = detected && height != -1;
          detected = detected && state != -1;

          detected = detected && virtualWidth == pio.ScreenData.width;
          detected = detected && virtualHeight == pio.ScreenData.height;
          detected = detected && pio.ScreenData.scale == Dialog.ScreenSacling.ScreenScaleFactorX;

          // On a mismatch, EnabledZoomAlllowed (and ResizeVirtualSize, which equals it) fits the
          // form inside ScreenSacling's area, shrunk by 10 pixels on each side. Any other mode
          // centers the form: a 1920-wide virtual screen and an 800-wide form give left = 960 -
          // 400 = 560.
          if (!detected)
          {
            if (ResizeMode == FormResizeMode.EnabledZoomAlllowed)
            {
              top = lannevik.Dialog.ScreenSacling.Top;
              left = lannevik.Dialog.ScreenSacling.Left;

              lannevik.Dialog.ScreenSacling.WidthHeight(out width, out height);

              top += 10;
              left += 10;
              width -= 20;
              height -= 20;
            }
            else
            {
              left = SystemInformation.VirtualScreen.Width / 2 - width / 2;
              top = SystemInformation.VirtualScreen.Height / 2 - height / 2;
            }
          }

          // Restore LOCATION and SIZE

          if (top < 0) top = 0;
          // This clamp also pulls back a form that was centered on a screen narrower than itself,
          // where the computed left is negative.
          if (left < 0) left = 0;

          Form.Top = top;
          Form.Left = left;

          if (pio != null)
          {
            width = Generics.GenericMajorMinor.Major(width, Form.MinimumSize.Width);
            height = Generics.GenericMajorMinor.Major(height, Form.MinimumSize.Height);
          }

          // The size applied below is thus at least MinimumSize, whether or not a record was
          // found.
          if (width < wid) width = wid;
          if (height < hgh) height = hgh;

          // Size is applied only when the mode has the Enabled bit. A setter exception is ignored,
          // so the window state and controls are still restored.
          try
          {
            if ((ResizeMode & FormResizeMode.Enabled) != 0)
            {
              Form.Width = width;
              Form.Height = height;
            }
          }
          catch (Exception)
          {

          }

          // Restore form state

          switch ((FormWindowState)state)
          {
            case FormWindowState.Maximized:
            case FormWindowState.Normal:
              Form.WindowState = (FormWindowState)state;
              break;
            // A saved Minimized state is shown as Normal when ForceVisibleWindowState is true. Any
            // other state value leaves WindowState as it is.
            case FormWindowState.Minimized:
              if (ForceVisibleWindowState == true)
                Form.WindowState = FormWindowState.Normal;
              else
                Form.WindowState = FormWindowState.Minimized;
              break;
            default:
              break;
          }

          // The control layout is restored from any record found, even when the screen check above
          // rejected its bounds.
          if (pio != null)
          {
            FormItem.RestoreControls(Form, pio);
          }

          return pio;
        }
        catch (Exception)
        {
          Logger.Write(MsgLogLevel.Trouble, "Persistence", "FormPosRestore: " + Form.ToString());
        }

        return null;
      }
    }

    /// <summary>
    /// SeOS record for one form, found by Name. PersistenceControlItems maps dotted control paths
    /// such as "split1.list1" to the layout saved for that control.
    /// </summary>
    public class FormItem : Database.SeOS.LUIDRecord
    {
      public string Name;
      public int State;
      public int Top;
      public int Left;
      public int Width;
      public int Height;
      public ScreenData ScreenData = new ScreenData();

      public Dictionary<string, ControlItem> PersistenceControlItems = new Dictionary<string, ControlItem>();

      /// <summary>
      /// Binds each new record to whatever PersistenceSeOS holds at construction time.
      /// </summary>
      public FormItem() : base(PersistenceSeOS) { }

      #region SaveControls

      /// <summary>
      /// From a non-UI thread the call is re-invoked by name on the form's thread through
      /// GenericInvoker. Datas is cleared first so that controls which no longer exist drop out.
      /// Each top-level control is then walked with its own name as the path. An exception, such as
      /// a duplicate key from Datas.Add, abandons only that control's subtree.
      /// </summary>
      public static void SaveControls(Form Form, Dictionary<string, ControlItem> Datas)
      {
        if (Form.InvokeRequired)
        {
          Threads.GenericInvoker.GenericActionInvoker(Form, typeof(FormItem), "SaveControls", new object[] { Form, Datas });
        }
        else
        {
          try
          {
            Datas.Clear();

            foreach (Control ctrl in Form.Controls)
            {
              try
              {
                SaveControls(Form, ctrl, Datas, new Text(ctrl.Name));
              }
              catch (Exception)
              {

              }
            }
          }
          catch (Exception)
          {

          }
        }
      }

      /// <summary>
      /// Checks the control's own type and up to three base types (four in all, stopping early at
      /// Control or UserControl) against the known kinds, so a subclass of ListView is saved like a
      /// ListView. OptionsListbox, ListView and DataGridView end the walk at that control, while
      /// SplitContainer and Panel go on into their children. An unmatched type falls through to a
      /// plain walk of its children.
      /// </summary>
      internal static void SaveControls(Form Form, Control Ctrl, Dictionary<string, ControlItem> Datas, Text ContainerName)
      {
        int i,
            limit_of_recursive_aktion = 4,
            containerName_last_length = ContainerName.Length;

        try
        {
          Type ctrType = Ctrl.GetType();

          int escapeRecursion = limit_of_recursive_aktion;

          do
          {
            ControlItem info = new ControlItem();

            if (ctrType == typeof(Actuator.OptionsListbox))
            {
              var cctr = Ctrl as Actuator.OptionsListbox;

              info.Name = cctr.SelectedPanel;
              // The selected panel's name is kept in ControlItem.Name, and no item sets are used.
              Datas.Add(ContainerName, info);

              return;
            }

            if (ctrType == typeof(ListView))
            {
              var cctr = Ctrl as ListView;

              // Widths are kept in column order; RestoreControls applies them only if the column
              // count still matches.
              for (i = 0; i < cctr.Columns.Count; i++)
              {
                var set = new ControlItemSet() { Length = cctr.Columns[i].Width };

                info.PersistenceControlItemSets.Add(set);
              }

              Datas.Add(ContainerName, info);

              return;
            }

            if (ctrType == typeof(DataGridView))
            {
              var cctr = Ctrl as DataGridView;

              for (i = 0; i < cctr.Columns.Count; i++)
              {
                var set = new ControlItemSet() { Length = cctr.Columns[i].Width };

                info.PersistenceControlItemSets.Add(set);
              }

              Datas.Add(ContainerName, info);

              return;
            }

            if (ctrType == typeof(SplitContainer))
            {
              var cctr = Ctrl as SplitContainer;

              // A single set holds SplitterDistance, which RestoreControls reads back from index
              // 0.
              info.PersistenceControlItemSets.Add(new ControlItemSet() { Length = cctr.SplitterDistance });

              Datas.Add(ContainerName, info);

              foreach (Control cx in Ctrl.Controls)
              {
                SaveControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
              }

              return;
            }

            // A Panel stores nothing itself; only its children get entries.
            if (ctrType == typeof(Panel))
            {

              foreach (Control cx in Ctrl.Controls)
              {
                SaveControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
              }

              return;
            }

            // No known kind matched, so the loop moves on to the base type, checking four types at
            // most.
            escapeRecursion--;

            ctrType = ctrType.BaseType;

          } while (ctrType != null && ctrType != typeof(Control) && ctrType != typeof(UserControl) && escapeRecursion > 0);

          // Some unknown item, try by recursion


          foreach (Control cx in Ctrl.Controls)
          {
            SaveControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
          }
        }
        finally
        {
          // ContainerName is one Text shared by the whole recursion. Children's calls extend it
          // with AppendString, and this reset cuts it back to its length on entry, so siblings
          // start from the same prefix.
          ContainerName.Length = containerName_last_length;
        }
      }

      #endregion

      #region RestoreControls

      /// <summary>
      /// Walks the controls the same way SaveControls built its keys, so a saved layout is found
      /// only if the control's name and the names of its parents are unchanged.
      /// </summary>
      public static void RestoreControls(Form Form, FormItem FormItem)
      {
        RestoreControls(Form, FormItem.PersistenceControlItems);
      }

      static void RestoreControls(Form Form, Dictionary<string, ControlItem> Datas)
      {
        try
        {
          foreach (Control ctrl in Form.Controls)
          {
            RestoreControls(Form, ctrl, Datas, new Text(ctrl.Name));
          }
        }
        catch (Exception X)
        {
          Logger.WriteExeption("RestoreControls FormLoop", X);
        }
      }

      /// <summary>
      /// Type matching runs only when Datas has an entry for this path, and here the base-type walk
      /// has no count limit: it ends at Control, UserControl or the top of the hierarchy. Controls
      /// without an entry, and types with no handler, fall through to a walk of their children.
      /// Each call catches and logs its own exceptions, so a failing control does not stop its
      /// siblings.
      /// </summary>
      internal static void RestoreControls(Form Form, Control Ctrl, Dictionary<string, ControlItem> Datas, Text ContainerName)
      {
        int i;

        int containerName_last_length = ContainerName.Length;

        try
        {
          if (Datas.ContainsKey(ContainerName))
          {
            Type ctrType = Ctrl.GetType();

            do
            {
              ControlItem dt;

              if (ctrType == typeof(Actuator.OptionsListbox))
              {
                var cctr = Ctrl as Actuator.OptionsListbox;
                dt = Datas[ContainerName];

                cctr.SelectedPanel = dt.Name;

                return;
              }

              if (ctrType == typeof(ListView))
              {
                var cctr = Ctrl as ListView;
                dt = Datas[ContainerName];
                var PersistenceControlItems = dt.PersistenceControlItemSets;

                // With a different column count, for example after a column was added, the current
                // widths are kept.
                if (PersistenceControlItems.Count == cctr.Columns.Count)
                {
                  for (i = 0; i < cctr.Columns.Count; i++)
                  {
                    var col = cctr.Columns[i];

                    col.Width = PersistenceControlItems[i].Length;
                  }
                }

                return;
              }

              if (ctrType == typeof(DataGridView))
              {
                var cctr = Ctrl as DataGridView;
                dt = Datas[ContainerName];
                var PersistenceControlItems = dt.PersistenceControlItemSets;

                if (PersistenceControlItems.Count == cctr.Columns.Count)
                {
                  for (i = 0; i < cctr.Columns.Count; i++)
                  {
                    var col = cctr.Columns[i];

                    col.Width = PersistenceControlItems[i].Length;
                  }
                }

                return;
              }

              if (ctrType == typeof(SplitContainer))
              {
                var cctr = Ctrl as SplitContainer;

                dt = Datas[ContainerName];
                var PersistenceControlItems = dt.PersistenceControlItemSets;

                // Reads the single set that SaveControls wrote for a SplitContainer.
                cctr.SplitterDistance = PersistenceControlItems[0].Length;

                foreach (Control cx in Ctrl.Controls)
                {
                  RestoreControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
                }

                return;
              }

              if (ctrType == typeof(Panel))
              {
                foreach (Control cx in Ctrl.Controls)
                {
                  RestoreControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
                }
              }

              ctrType = ctrType.BaseType;

            } while (ctrType != null && ctrType != typeof(Control) && ctrType != typeof(UserControl));
          }

          // Some unknown item, try by recursion

          foreach (Control cx in Ctrl.Controls)
          {
            RestoreControls(Form, cx, Datas, ContainerName.AppendString(".", cx.Name));
          }
        }
        catch (Exception X)
        {
          Logger.Write(MsgLogLevel.Trouble, "RestoreControls ControlsLoop", "Control: " + Ctrl.Name);
          Logger.WriteExeption("RestoreControls", X);
        }
        finally
        {
          // Cuts the shared path back to its length on entry, mirroring the save side.
          ContainerName.Length = containerName_last_length;
        }
      }
      #endregion

    }

    /// <summary>
    /// Saved layout of one control: Name holds an OptionsListbox's selected panel, and the sets
    /// hold column widths or a splitter distance.
    /// </summary>
    public class ControlItem
    {
      public string Name;

      public List<ControlItemSet> PersistenceControlItemSets = new List<ControlItemSet>();

    }

    public class ControlItemSet
    {
      public int Length;
    }

    public class LanguageInfoRecord : RecordBase
    {
      public string MainId;
      public string DialectId;

      public LanguageInfoRecord()
      {
        // A culture name such as "de-AT" gives both parts; a neutral or invariant UI culture (as
        // under Mono without LANG) has no region part and leaves DialectId empty.
        string[] parts = CultureInfo.CurrentUICulture.Name.Split('-');

        MainId = parts[0];
        DialectId = parts.Length > 1 ? parts[1] : "";
      }

      public LanguageInfoRecord(string Main, string Dialect)
      {
        MainId = Main;
        DialectId = Dialect;
      }
    }

    /// <summary>
    /// License data kept in ApplicationOptions under the fixed key "PersistenceData".
    /// </summary>
    public class PersistenceData : RecordBase
    {
      public LicenseCode Code = new LicenseCode();
      public TimeStamp LastTimeProofed = new TimeStamp();

      public void Save()
      {
        Logger.Write(MsgLogLevel.Info, "Persistence", "Save initiated...");

        ApplicationOptions.Save("PersistenceData", this);

        Logger.Write(MsgLogLevel.Info, "Persistence", "Saved.");
      }

      /// <summary>
      /// A missing entry yields an instance made by ApplicationOptions' default creation. A read or
      /// cast exception is logged and replaced with a new PersistenceData.
      /// </summary>
      internal static PersistenceData Load()
      {
        Logger.Write(MsgLogLevel.Info, "Persistence", "Load initiated...");

        PersistenceData result = new PersistenceData();

        try
        {
          result = ApplicationOptions.Load<PersistenceData>("PersistenceData");

          Logger.Write(MsgLogLevel.Info, "Persistence", "Load done.");
        }
        catch (Exception X)
        {
          Logger.WriteExeption("PersistenceData", X);

          result = new PersistenceData();
        }

        return result;
      }

      /// <summary>
      /// Each call reads the stored record again through Load.
      /// </summary>
      public static PersistenceData GetCopy()
      {
        return Load();
      }
    }

    public class RecentUsedItem : RecordBase, System.IComparable
    {
      public string PathFilename;
      public FileFormats FileType;
      public string PartName;
      public bool Compressed;
      public bool Encrypted;

      public RecentUsedItem() { }

      /// <summary>
      /// A PathFilename containing "|" is split: "C:\data\a.db|Part1" gives PathFilename
      /// "C:\data\a.db" and PartName "Part1", the PartName argument is ignored, and any text after
      /// a second "|" is dropped. Without "|", a null PartName becomes "".
      /// </summary>
      public RecentUsedItem(string PathFilename, FileFormats FileType, string PartName = null)
      {
        this.FileType = FileType;

        string[] splParts = PathFilename.Split('|');

        if (splParts.Length > 1)
        {
          this.PathFilename = splParts[0];
          this.PartName = splParts[1];
        }
        else
        {
          this.PathFilename = PathFilename;
          if (PartName == null)
            this.PartName = "";
          else
            this.PartName = PartName;
        }
      }

      public override string ToString()
      {
        using (Text text = new Text())
        {
          text.Concat(":", true, true, true, new object[] { PathFilename, PartName });

          return text.ToString();
        }
      }

      /// <summary>
      /// Drops everything up to the last backslash in ToString's text; with no backslash, the whole
      /// text is returned.
      /// </summary>
      public string FullName
      {
        get
        {
          string s = ToString();

          int p = s.LastIndexOf('\\');

          if (p >= 0)
            s = s.Subtext(p + 1);

          return s;
        }
      }

      public string Name
      {
        get
        {
          return new PathFile(PathFilename).Name;
        }
      }

      public string Extension
      {
        get
        {
          return new PathFile(PathFilename).Ext;
        }
        // Rewrites PathFilename with the new extension through PathFile; PartName stays as it was.
        set
        {
          PathFile p = new PathFile(PathFilename);

          p.Ext = value;

          PathFilename = p.PathFilename;
        }
      }

      public string DrivePath
      {
        get
        {
          return new PathFile(PathFilename).DrivePath;
        }
      }

      /// <summary>
      /// Orders by PathFilename, then by PartName, comparing both after ToLower, so "C:\A.txt" and
      /// "c:\a.TXT" are equal. TimedList.Put and Remove treat a result of 0 as the same entry. As a
      /// side effect, a null PartName on either item is set to "".
      /// </summary>
      public int CompareTo(object Right)
      {
        int result;

        RecentUsedItem r = Right as RecentUsedItem;

        result = PathFilename.ToLower().CompareTo(r.PathFilename.ToLower());

        if (result != 0)
          return result;

        if (PartName == null) PartName = "";
        if (r.PartName == null) r.PartName = "";

        result = PartName.ToLower().CompareTo(r.PartName.ToLower());

        return result;
      }

      /// <summary>
      /// Set by ListRecentUsedItems in MarkNotExisting mode when the file is missing; menu items
      /// for marked entries get a highlight color.
      /// </summary>
      public bool Marked { get; set; }
    }

    /// <summary>
    /// Keeps T values, each wrapped with a time stamp, in a named SeOS collection. MaxLength is
    /// stored, but the trim in Put allows up to four times that many entries.
    /// </summary>
    public class TimedList<T> where T : class, System.IComparable
    {
      [Serializable]
      public class TimedItem : Database.SeOS.LUIDRecord
      {
        public TimeStamp PersistenceTimeStamp;
        public T Value;

        /// <summary>
        /// Used as the comparison in the time-stamp sorts of Put and List.
        /// </summary>
        public static int CompareTimestamp(TimedItem Left, TimedItem Right)
        {
          return Left.PersistenceTimeStamp.CompareTo(Right.PersistenceTimeStamp);
        }

        public static int CompareValue(TimedItem Left, TimedItem Right)
        {
          return Left.Value.CompareTo(Right.Value);
        }
      }

      readonly string collection_name;
      readonly int max_length;

      /// <summary>
      /// Makes sure the collection exists. A failed connection is only logged; every later call
      /// connects again on its own.
      /// </summary>
      public TimedList(string ListName, int MaxLength)
      {
        collection_name = ListName;

        max_length = MaxLength;

        if (PersistenceSeOS.Connect("TimedList") != PersistenceSeOS.Success)
        {
          Logger.Write(MsgLogLevel.Trouble, "TimedList", "Connecting persistence database failed!");
          return;
        }

        PersistenceSeOS.AddCollection(collection_name);
        PersistenceSeOS.Disconnect();
      }

      /// <summary>
      /// Reads the whole collection and deletes the first stored entry whose Value compares equal
      /// to Item. It then stores Item with the current time, so adding an item again refreshes its
      /// time stamp instead of creating a second entry. A null Item or an empty string only
      /// removes. Errors are swallowed, and the list is returned as far as it got.
      /// </summary>
      public List<T> Put(T Item)
      {
        int i;

        var ti = new TimedItem() { PersistenceTimeStamp = TimeStamp.Now, Value = Item };

        List<TimedItem> list = new List<TimedItem>();

        try
        {
          if (PersistenceSeOS.Connect("TimedList") != PersistenceSeOS.Success)
          {
            Logger.Write(MsgLogLevel.Trouble, "TimedList", "Connecting persistence database failed!");
            return new List<T>();
          }

          var cc = PersistenceSeOS.Get<TimedItem>(collection_name);

          list = cc.Item2;

          if (list == null)
          {
            Logger.Write(MsgLogLevel.Trouble, "TimedList:" + collection_name, "NULL Error!");

            list = new List<TimedItem>();
          }

          for (i = 0; i < list.Count; i++)
          {
            TimedItem item = list[i];

            if (item.Value.CompareTo(Item) == 0)
            {
              PersistenceSeOS.Remove(collection_name, item);

              list.RemoveAt(i);
              i--;

              break;
            }
          }

          if (Item != null)
          {
            if (!(Item is string) || (Item is string && (Item as string).Length != 0))
            {
              list.Add(ti);

              PersistenceSeOS.Store<TimedItem>(collection_name, ti);
            }
          }

          // After this sort, entries are deleted from index 0 until at most 4 × max_length remain:
          // 400 for the recent-used list's 100.
          Generics.Sort.QuickSort.SortTyped<TimedItem>(list, TimedItem.CompareTimestamp, false);

          while (list.Count > max_length * 4)
          {
            ti = list[0];

            PersistenceSeOS.Remove(collection_name, ti);
            list.RemoveAt(0);
          }
        }
        catch (Exception)
        {
        }
        finally
        {
          PersistenceSeOS.Disconnect();
        }

        // Inserting each value at index 0 reverses the sorted order for the caller.
        List<T> sl = new List<T>();

        foreach (TimedItem item in list)
        {
          sl.Insert(0, item.Value);
        }

        return sl;
      }

      /// <summary>
      /// Returns every value sorted by time stamp, with the flag opposite to Put's and without
      /// reversing. Nothing is trimmed or deleted.
      /// </summary>
      public List<T> List()
      {
        List<T> res;

        List<TimedItem> list;

        lock (PersistenceSeOS)
        {
          if (PersistenceSeOS.Connect("TimedList→List") != PersistenceSeOS.Success)
          {
            Logger.Write(MsgLogLevel.Trouble, "TimedList", "Connecting persistence database failed!");
            return new List<T>();
          }

          list = PersistenceSeOS.Get<TimedItem>(collection_name).Item2;

          PersistenceSeOS.Disconnect();
        }

        Generics.Sort.QuickSort.SortTyped<TimedItem>(list, TimedItem.CompareTimestamp, true);

        res = new List<T>();

        foreach (TimedItem item in list)
        {
          res.Add(item.Value);
        }

        return res;
      }

      /// <summary>
      /// Queries a field of the wrapped value: Get("PathFilename", p) looks for an entry whose
      /// Value.PathFilename equals p. Returns default(T) when nothing matches or the connection
      /// fails.
      /// </summary>
      public T Get(string Fieldname, object CompareValue)
      {
        TimedItem item;

        QueryItem q = new QueryItem("Value." + Fieldname, CompareValue);

        lock (PersistenceSeOS)
        {
          if (PersistenceSeOS.Connect("TimedList→Get") != PersistenceSeOS.Success)
          {
            Logger.Write(MsgLogLevel.Trouble, "TimedList", "Connecting persistence database failed!");
            return default(T);
          }

          item = PersistenceSeOS.GetOne<TimedItem>(collection_name, q).Item2;

          PersistenceSeOS.Disconnect();
        }

        if (item == null)
          return default(T);

        return item.Value;
      }

      /// <summary>
      /// Unlike Put, deletes every stored entry that compares equal to Item.
      /// </summary>
      internal void Remove(T Item)
      {
        lock (PersistenceSeOS)
        {
          if (PersistenceSeOS.Connect("TimedList→Get") != PersistenceSeOS.Success)
          {
            Logger.Write(MsgLogLevel.Trouble, "TimedList", "Connecting persistence database failed!");
            return;
          }

          var cc = PersistenceSeOS.Get<TimedItem>(collection_name);

          foreach (TimedItem item in cc.Item2)
          {
            if (item.Value.CompareTo(Item) == 0)
              PersistenceSeOS.Remove<TimedItem>(collection_name, item);
          }

          PersistenceSeOS.Disconnect();
        }
      }

      public int MaxItems
      {
        get { return max_length; }
      }
    }

    /// <summary>
    /// Ties a TimedList of RecentUsedItem to a menu item. InitRecentUsed must run before
    /// PutAsLastUsed, which fills root_item's drop-down.
    /// </summary>
    public class RecentUsedList
    {
      /// <summary>
      /// The menu shows at most 20 entries, while the underlying TimedList keeps up to 100 × 4.
      /// </summary>
      const int MaxRecentUsedListed = 20;

      TimedList<RecentUsedItem> recent_used_list;
      ToolStripMenuItem root_item;
      EventHandler event_handler;

      public enum RecentUsedModes
      {
        ShowNotExitsting,
        MarkNotExisting,
        HideNotExitsting,
        RemoveNotExitsting
      }

      /// <summary>
      /// The name is the SeOS collection name; LoadOldRecentUsedList imports into the default one.
      /// </summary>
      public RecentUsedList(string NameOfRecentUsedList = "RecentUsedList")
      {
        Logger.Write(MsgLogLevel.Info, "Persistence", "Initializing RecentUsedList: " + NameOfRecentUsedList);
        recent_used_list = new TimedList<RecentUsedItem>(NameOfRecentUsedList, 100);
      }

      /// <summary>
      /// Access keys run from "&amp;0" to "&amp;9" for the first ten entries and continue with
      /// letters: i = 10 gives 'A' (10 - 10 + 65) and i = 19 gives 'J'. Each item's Tag holds its
      /// RecentUsedItem for the click handler, and its Name is the entry's ToString.
      /// </summary>
      public List<ToolStripMenuItem> RecentUsedItemsToMenuItems(List<RecentUsedItem> RUIs)
      {
        int i, m = RUIs.Count;

        if (m > MaxRecentUsedListed)
          m = MaxRecentUsedListed;

        string lin;
        RecentUsedItem rui;

        List<ToolStripMenuItem> liti = new List<ToolStripMenuItem>();

        ToolStripMenuItem n;

        for (i = 0; i < m; i++)
        {
          rui = RUIs[i];

          if (i < 10) { lin = "&" + i.ToString() + " - " + rui.FullName + " (" + rui.ToString() + ")"; }
          else { lin = "&" + Convert.ToChar(i - 10 + 65) + " - " + rui.FullName + " (" + rui.ToString() + ")"; }

          n = new ToolStripMenuItem();

          if (rui.Marked) n.ForeColor = lannevik.Basic.Colors.ColorsConst.HighlightActiveBackColor;

          n.Name = rui.ToString();
          n.Text = lin;
          n.Click += event_handler;
          n.Tag = rui;

          liti.Add(n);
        }

        return liti;
      }

      /// <summary>
      /// Rebuilds the drop-down from the list Put returns, so the new entry shows at once; a null
      /// RUI is ignored.
      /// </summary>
      public void PutAsLastUsed(RecentUsedItem RUI)
      {
        if (RUI == null)
          return;

        var aa = recent_used_list.Put(RUI);

        var menuItems = RecentUsedItemsToMenuItems(aa);

        root_item.DropDownItems.Clear();
        root_item.DropDownItems.AddRange(menuItems.ToArray());
      }

      /// <summary>
      /// First entry of ListRecentUsedItems after its missing-file handling, or null when the list
      /// is empty.
      /// </summary>
      public RecentUsedItem GetCommonRecentUsed()
      {
        var liti = ListRecentUsedItems();

        if (liti.Count == 0)
          return null;

        return liti[0];
      }

      /// <summary>
      /// Without a RefreshListHandler, the menu rebuilds itself on every DropDownOpening. The
      /// "Dummy" entry gives the root item a drop-down to open before any list has been loaded.
      /// </summary>
      public void InitRecentUsed(ToolStripMenuItem RootItem, EventHandler ClickHandler, EventHandler RefreshListHandler = null)
      {
        event_handler = ClickHandler;

        if (RefreshListHandler == null)
          RootItem.DropDownOpening += RootItem_DropDownOpening;
        else
          RootItem.DropDownOpening += RefreshListHandler;

        root_item = RootItem;

        root_item.DropDownItems.Clear();
        root_item.DropDownItems.Add("Dummy");
      }

      void RootItem_DropDownOpening(object sender, EventArgs e)
      {
        var liti = ListRecentUsedItems();

        var menuItems = RecentUsedItemsToMenuItems(liti);

        root_item.DropDownItems.Clear();
        root_item.DropDownItems.AddRange(menuItems.ToArray());
      }

      /// <summary>
      /// The "RecentUsedModes" option, MarkNotExisting by default, decides what happens to entries
      /// whose file is missing: they are shown as they are, marked, left out of the result, or also
      /// deleted from the store. Inside the switch, continue moves on to the next entry, and only
      /// RemoveNotExitsting breaks out to the check after the switch. Decrementing the index after
      /// RemoveAt keeps the loop from skipping the entry that moves into the freed slot.
      /// </summary>
      public List<RecentUsedItem> ListRecentUsedItems()
      {
        int itemIdx;

        RecentUsedModes rum = ApplicationOptions.Load<RecentUsedModes>("RecentUsedModes", RecentUsedModes.MarkNotExisting);

        var liti = recent_used_list.List();

        for (itemIdx = 0; itemIdx < liti.Count; itemIdx++)
        {
          // Cleared on every pass, so only the current mode decides the mark.
          liti[itemIdx].Marked = false;

          switch (rum)
          {
            case RecentUsedModes.ShowNotExitsting: continue;
            case RecentUsedModes.MarkNotExisting: liti[itemIdx].Marked = !File.FileExists(liti[itemIdx].PathFilename); continue;
            case RecentUsedModes.HideNotExitsting:
              {
                bool not_exists = !File.FileExists(liti[itemIdx].PathFilename);

                if (not_exists)
                {
                  liti.RemoveAt(itemIdx); itemIdx--;
                }

                continue;
              }
            case RecentUsedModes.RemoveNotExitsting: break;
            default: continue;
          }

          if (!File.FileExists(liti[itemIdx].PathFilename))
          {
            recent_used_list.Remove(liti[itemIdx]);

            liti.RemoveAt(itemIdx); itemIdx--;
          }
        }

        return liti;
      }
    }

    /// <summary>
    /// Virtual screen size and scale factor at save time, compared by FormPosRestore.
    /// </summary>
    public class ScreenData
    {
      public int width;
      public int height;
      public double scale;
    }

    public class VersionCheckRecord : RecordBase
    {
      public int DaysLeft;
      public bool PeriodicalVersionCheck = true;
      public TimeStamp LastTimeChecked = new TimeStamp();
    }

    /// <summary>
    /// Reference-counted access to the index file. The first Open takes a lock file and opens the
    /// index, nested Opens only count, and the last Close writes the index back, backs it up and
    /// releases the lock file. A C# lock is re-entrant for the same thread, which lets Backup and
    /// Restore call Close and Open while holding lock_path_filename.
    /// </summary>
    internal class PersistentSettings : Database.PersistentIndex.KeyObjectIndex<string>
    {
      static readonly string path_filename = SpecialPathes.UserProfileAppDataAppNamePix;
      static readonly string lock_path_filename = SpecialPathes.UserProfileAppDataAppNamePix + ".lck";

      /// <summary>
      /// Stream on the lock file, held open from the first Open until the last Close.
      /// </summary>
      Stream lck;

      /// <summary>
      /// Nesting depth of Open calls not yet matched by a Close.
      /// </summary>
      int counter;

      public PersistentSettings(string DebugInfo) : base(DebugInfo, null) { }

      /// <summary>
      /// The lock-file loop retries every 300 ms with no limit, so Open blocks for as long as the
      /// lock file cannot be opened. The index file gets up to three attempts: setting retries to
      /// 100 ends the loop on success, and a failure deletes the index file and opens an empty one
      /// before the next attempt. counter is raised only after both steps.
      /// </summary>
      public void Open()
      {
        int retries = 0;

        lock (lock_path_filename)
        {
          if (counter != 0)
          {
            counter++;
            return;
          }

          lck = null;

          do
          {
            try
            {
              lck = File.OpenOrCreateReadWrite(lock_path_filename);
            }
            catch (Exception)
            {
              Threads.ThreadHandling.Sleep(300);
            }
          }
          while (lck == null);

          Clear();

          do
          {
            try
            {
              PersistenceStream = File.OpenOrCreateReadWrite(path_filename);

              if (Purge(5))
              {
                Logger.Write(MsgLogLevel.Info, "PersistentSettings", "Index purged.");
              }

              retries = 100; // Success
            }
            catch (Exception X)
            {
              retries++;

              Logger.WriteExeption("PersistentSettings", X);

              persistence_stream.Close();
              persistence_stream = null;

              Clear();
              File.Delete(path_filename);

              PersistenceStream = File.OpenOrCreateReadWrite(path_filename);
            }
          } while (retries < 3);

          counter++;
        }
      }

      /// <summary>
      /// A Close at depth zero does nothing. On the last Close, a copy is made only if the name
      /// from File.TimedBackupFile does not exist yet; then the lock file is closed and deleted.
      /// </summary>
      public override void Close()
      {
        lock (lock_path_filename)
        {
          if (counter == 0)
          {
            return;
          }

          counter--;

          if (counter > 0)
          {
            return;
          }

          base.Close();

          string backup = File.TimedBackupFile(path_filename, 5, true);

          if (!File.FileExists(backup))
          {
            File.Copy(path_filename, backup);
          }

          lck.Close();

          File.Delete(lock_path_filename);
        }
      }

      /// <summary>
      /// Closes every nesting level so that the index is written out, then copies it to
      /// PathFilename after deleting any file already there. The finally reopens to the former
      /// depth, also when a step fails or returns early.
      /// </summary>
      public CommonStatus Backup(string PathFilename)
      {
        lock (lock_path_filename)
        {
          int oldCount = counter;

          try
          {
            while (counter != 0)
              Close();


            if (!File.Delete(PathFilename))
              return FileDeleteFailed;

            if (!File.Copy(path_filename, PathFilename))
              return FileCopyFailed;
          }
          finally
          {
            while (counter < oldCount)
              Open();
          }

          return Success;
        }
      }

      /// <summary>
      /// Like Backup, closes every nesting level first and reopens to the former depth in the
      /// finally, so the index is opened again from the restored file.
      /// </summary>
      public CommonStatus Restore(string PathFilename)
      {
        lock (lock_path_filename)
        {
          int oldCount = counter;

          while (counter != 0)
            Close();

          try
          {
            // The backup is copied beside the settings file first, so a backup that cannot be read
            // leaves the settings as they are.
            string restored = path_filename + ".restore";
            File.Delete(restored);
            if (!File.Copy(PathFilename, restored))
              return FileCopyFailed;

            if (!File.Delete(path_filename))
              return FileDeleteFailed;

            if (!File.Rename(restored, new PathFile(path_filename).ItemName))
              return FileCopyFailed;
          }
          finally
          {
            while (counter < oldCount)
              Open();
          }

          return Success;
        }
      }
    }
  }
}
