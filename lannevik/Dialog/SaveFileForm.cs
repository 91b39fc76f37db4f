/*
 * Wraps a Windows Forms save-file dialog with the same pass-through settings and starting-folder
 * logic as OpenFileForm, plus an option to refuse existing files. When ForceNewFile is set,
 * ShowDialog reopens the dialog until the user cancels or picks a name that lannevik.IO.File
 * reports as absent.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Collections.Generic;
using lannevik.Framework;
using lannevik.IO;
using Directory = lannevik.IO.Directory;
using File = lannevik.IO.File;

namespace lannevik.Dialog
{
  public class SaveFileForm
  {
    private System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog();

    public SaveFileForm()
    {
      dlg.FilterIndex = 0;
      // With ForceNewFile on, the overwrite prompt can still appear before the name is rejected
      // and the dialog reopens.
      dlg.OverwritePrompt = true;
      ForceNewFile = false;
    }

    public DialogResult ShowDialog(IWin32Window Owner)
    {
      DialogResult result;
      do
      {
        result = dlg.ShowDialog(Owner);
        // An OK on an existing file is turned into Retry, which only drives the loop; callers
        // receive OK only for a new name.
        if (ForceNewFile && result == DialogResult.OK && File.FileExists(dlg.FileName)) result = DialogResult.Retry;
      } while (result == DialogResult.Retry);
      return result;
    }
    // ----------------------------------- Schnittstelle für die Eigenschaften des Originals
    public string Filter { get { return dlg.Filter; } set { dlg.Filter = value; } }
    public int FilterIndex { get { return dlg.FilterIndex; } set { dlg.FilterIndex = value; } }
    public string DefaultExt { get { return dlg.DefaultExt; } set { dlg.DefaultExt = value; } }
    public string InitialDirectory
    {
      get { return dlg.InitialDirectory; }
      set { try { dlg.InitialDirectory = Directory.GetMinPath(value); } catch (Exception) { } }
    }
    public string UsedDirectory
    {
      get
      {
        return Path.GetDirectoryName(dlg.FileName);
      }
    }
    public void SetInitialDirectory(List<PersistenceLastUsed> LastUsedFiles)
    {
      try
      {
        // This uses the same fallback as OpenFileForm: an empty list means the documents path, and
        // errors are swallowed.
        if (LastUsedFiles.Count == 0) dlg.InitialDirectory = SpecialPathes.DocumentsLannevikAppNamePath;
        else dlg.InitialDirectory = Directory.GetMinPath(LastUsedFiles[0].PathFilename);
      }
      catch (Exception)
      {
      }
    }
    [DefaultValue(typeof(string), "null")]
    public string FileName { get { return dlg.FileName; } set { dlg.FileName = value; } }
    [DefaultValue(typeof(bool), "false")]
    public bool ForceNewFile { get; set; }
  }
}
