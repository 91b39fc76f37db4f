/*
 * Holds the settings a file dialog shares: extension sets, the starting directory and filename,
 * the directory and filename actually chosen, and flags for overwrite checks, file existence, new
 * files, extension adding and which list tabs show. Callers set the starting values directly or
 * through SetInitialDirectory, while UsedPathFilename joins the chosen parts. Most options carry
 * designer attributes under the "_lannevik" category.
 */
using System;
using System.ComponentModel;
using lannevik.Actuator;
using static lannevik.Framework.Persistence;
using lannevik.IO.Filesystem;

using lannevik.IO;

namespace lannevik.Dialog {


  public class BaseFileDialog {


    /// <summary>
    /// The used_* fields have no public setters, so only this class or a derived dialog fills them
    /// in.
    /// </summary>
    protected String initial_path;
    protected String used_path;
    protected String initial_filename;
    protected String used_filename;


    /// <summary>
    /// Auto-property with no initializer, so it stays null until a caller assigns a set.
    /// </summary>
    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [EditorBrowsable( EditorBrowsableState.Always )]
    [Browsable( true )]
    [Bindable( true )]
    [DefaultValue( null )]
    public ExtensionSets Extensions {
      get;
      set;
    }
    /// <summary>
    /// Reads and writes the same field SetInitialDirectory fills, so whichever of the two runs last
    /// decides the starting directory.
    /// </summary>
    public String InitialDirectory {
      get {
        return initial_path;
      }
      set {
        this.initial_path = value;
      }
    }
    [DefaultValue( null )]
    public String UsedDirectory {
      get {
        return used_path;
      }
    }
    /// <summary>
    /// Falls back in order: the given item, then the common recent-used item, then the documents
    /// path. Any exception is swallowed and leaves initial_path as it was, because the assignment
    /// only happens after the lookup succeeds.
    /// </summary>
    public void SetInitialDirectory( RecentUsedItem RUI ) {
      try {
        if( RUI == null ) {
          RUI = RecentUsed.GetCommonRecentUsed();
        }
        if( RUI == null ) {
          this.initial_path = SpecialPathes.DocumentsLannevikAppNamePath;
        } else {
          // Only the RecentUsedItem's PathFilename is passed in, and the result of GetMinPath is
          // what the dialog starts in.
          initial_path = Directory.GetMinPath( RUI.PathFilename );
        }
      } catch( Exception ) {
      }
    }


    [DefaultValue( null )]
    public String InitialFilename {
      get {
        return initial_filename;
      }
      set {
        this.initial_filename = value;
      }
    }
    [DefaultValue( null )]
    public String UsedFilename {
      get {
        return used_filename;
      }
    }
    [DefaultValue( null )]
    public String UsedPathFilename {
      get {
        // Plain string concatenation with no separator added: "C:\Docs\" plus "a.txt" gives
        // "C:\Docs\a.txt", but without the trailing separator the two parts run together. A null
        // part is treated as an empty string.
        return used_path + used_filename;
      }
    }


    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [DefaultValue( false )]
    public Boolean ForceNewFile {
      get;
      set;
    }


    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [DefaultValue( false )]
    public bool ForceFileExists {
      get;
      set;
    }


    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [EditorBrowsable( EditorBrowsableState.Always )]
    [Browsable( true )]
    [Bindable( true )]
    [DefaultValue( FileFolderSelectionList.ListModes.Standard )]
    public FileFolderSelectionList.ListModes TabsShown {
      get;
      set;
    } = FileFolderSelectionList.ListModes.Standard;


    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [DefaultValue( false )]
    public Boolean CheckOverwrite {
      get;
      set;
    } = true;


    [Category( "_lannevik" )]
    [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
    [DefaultValue( true )]
    public Boolean AddExtension {
      get;
      set;
    } = true;




  }


}
