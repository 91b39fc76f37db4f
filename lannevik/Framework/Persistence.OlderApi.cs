using lannevik.IO;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lannevik.Framework
{
  /// <summary>
  /// The older static API: program data in Persistence.Data, the options object, form positions and
  /// the last used files menu. It keeps its data in the settings store of ApplicationOptions and
  /// leaves form positions to FormAndControls.
  /// </summary>
  public static partial class Persistence
  {
    const int MaxLastUsed = 20;

    static readonly string data_uid = typeof(lannevik.Framework.PersistenceData).FullName;

    static ToolStripMenuItem last_used_menu;
    static EventHandler last_used_click;

    /// <summary>
    /// Program data of the older API: language, licence code, update check, first run and the
    /// last used files; Load fills it and Store writes it.
    /// </summary>
    public static lannevik.Framework.PersistenceData Data = new lannevik.Framework.PersistenceData();

    /// <summary>
    /// Names of the older API for FormAndControls.FormResizeMode, of the same values.
    /// </summary>
    [Flags]
    public enum FormResizeMode
    {
      MoveOnly = 1,
      TOP = MoveOnly,
      Enabled = 2,
      PermitResizing = Enabled,
      ResizeVirtualSize = 8 | 2
    }

    public static lannevik.Framework.PersistenceData Load(object Options, string Key)
    {
      return Load(-1, Options, Key);
    }

    /// <summary>
    /// Reads the stored program data into Data and returns it. The stored options are copied into
    /// Options when they were stored with the same OptionsVersion, so the caller's object is the
    /// loaded one. The first call of a program starts the store (see Initialize). Key is the
    /// scramble key of the former settings file; the settings store needs none.
    /// </summary>
    public static lannevik.Framework.PersistenceData Load(int OptionsVersion, object Options, string Key)
    {
      if (RecentUsed == null)
      {
        Initialize();
        ReleaseSettings();
      }

      var data = ApplicationOptions.Load<lannevik.Framework.PersistenceData>(data_uid, false);

      if (data == null)
        data = new lannevik.Framework.PersistenceData(OptionsVersion);
      else
        data.FromFileLoaded = true;

      if (Options != null && data.AppOptionsDataValid && data.AppOptionsVersion == OptionsVersion
        && data.AppOptionsData != null && data.AppOptionsData.GetType() == Options.GetType())
      {
        Generics.Fields.CopyPublicValues(data.AppOptionsData, Options);
      }

      data.AppOptionsData = Options;
      data.AppOptionsVersion = OptionsVersion;

      Data = data;

      return data;
    }

    public static void Store(object Options, string Key)
    {
      Store(-1, Options, Key);
    }

    /// <summary>
    /// Writes Data with the options object into the settings store.
    /// </summary>
    public static void Store(int OptionsVersion, object Options, string Key)
    {
      Data.AppOptionsData = Options;
      Data.AppOptionsVersion = OptionsVersion;
      Data.AppOptionsDataValid = Options != null;

      ApplicationOptions.Save(data_uid, Data);
    }

    /// <summary>
    /// Restores position, size and state of the form; with PermitResizing false only its position.
    /// </summary>
    public static void FormPosRestore(Form Form, bool PermitResizing = true)
    {
      FormPosRestore(Form, PermitResizing ? FormResizeMode.PermitResizing : FormResizeMode.MoveOnly);
    }

    public static void FormPosRestore(Form Form, FormResizeMode ResizeMode)
    {
      FormAndControls.FormPosRestore(Form, (FormAndControls.FormResizeMode)ResizeMode);
    }

    /// <summary>
    /// FormAndControls writes the position at once, so StoreNow changes nothing.
    /// </summary>
    public static void FormPosSave(Form Form, bool StoreNow = false)
    {
      FormAndControls.FormPosSave(Form);
    }

    /// <summary>
    /// Fills Menu with the last used files of Data; a click on one calls ClickHandler with the item,
    /// whose Tag is its PersistenceLastUsed.
    /// </summary>
    public static void MenuPrepareLastUsed(ToolStripMenuItem Menu, EventHandler ClickHandler)
    {
      last_used_menu = Menu;
      last_used_click = ClickHandler;

      MenuLastUsedBuild();
    }

    public static void MenuPrepare(ToolStripMenuItem Menu, EventHandler ClickHandler)
    {
      MenuPrepareLastUsed(Menu, ClickHandler);
    }

    /// <summary>
    /// Puts the file first into the last used list (an entry of the same file and part moves up) and
    /// rebuilds the menu. Store writes the list.
    /// </summary>
    public static void MenuLastUsed(PersistenceLastUsed LastUsed)
    {
      var list = Data.LastUsedList;

      for (int i = list.Count - 1; i >= 0; i--)
      {
        if (string.Equals(list[i].PathFilename, LastUsed.PathFilename, StringComparison.OrdinalIgnoreCase)
          && string.Equals(list[i].PartName ?? "", LastUsed.PartName ?? "", StringComparison.OrdinalIgnoreCase))
          list.RemoveAt(i);
      }

      list.Insert(0, LastUsed);

      if (list.Count > MaxLastUsed)
        list.RemoveRange(MaxLastUsed, list.Count - MaxLastUsed);

      MenuLastUsedBuild();
    }

    /// <summary>
    /// Takes the last used list stored with OptionsVersion (another instance of the program may have
    /// changed it) and rebuilds the menu. OptionsType and Key are those of Load and Store.
    /// </summary>
    public static void MenuLastUsedRefresh(int OptionsVersion, Type OptionsType, string Key)
    {
      var stored = ApplicationOptions.Load<lannevik.Framework.PersistenceData>(data_uid, false);

      if (stored != null && stored.LastUsedList != null)
        Data.LastUsedList = stored.LastUsedList;

      MenuLastUsedBuild();
    }

    /// <summary>
    /// The last used file when Previous is set and one is known, else an empty entry of FileType.
    /// </summary>
    public static PersistenceLastUsed GetLastUsed(bool Previous, IO.File.FileTypes FileType = default)
    {
      if (!Previous || Data.LastUsedList.Count == 0)
        return new PersistenceLastUsed("", FileType, "");

      var last = Data.LastUsedList[0];

      return new PersistenceLastUsed(last.PathFilename, last.FileType, last.PartName)
      {
        Compressed = last.Compressed,
        Encrypted = last.Encrypted
      };
    }

    static void MenuLastUsedBuild()
    {
      if (last_used_menu == null)
        return;

      var items = new List<ToolStripItem>();

      for (int i = 0; i < Data.LastUsedList.Count && i < MaxLastUsed; i++)
      {
        var last = Data.LastUsedList[i];
        // Accelerators &0..&9, then &A onward.
        char accelerator = i < 10 ? (char)('0' + i) : (char)('A' + i - 10);

        var item = new ToolStripMenuItem("&" + accelerator + " - " + last.FullName + " (" + last.ToString() + ")");
        item.Name = last.ToString();
        item.Tag = last;
        if (last_used_click != null)
          item.Click += last_used_click;

        items.Add(item);
      }

      last_used_menu.DropDownItems.Clear();
      last_used_menu.DropDownItems.AddRange(items.ToArray());
    }
  }
}
