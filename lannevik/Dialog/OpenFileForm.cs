/*
 * Wraps a Windows Forms open-file dialog, passing most settings straight through. It adds a
 * starting-folder choice taken from the first entry of a last-used file list, or a documents path
 * when that list is empty. Folder values pass through GetMinPath, and any exception is swallowed,
 * so the previous setting stays in place.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using lannevik.Framework;
using lannevik.IO;
using Directory = lannevik.IO.Directory;

namespace lannevik.Dialog
{
	public class OpenFileForm
	{
    private System.Windows.Forms.OpenFileDialog dlg = new System.Windows.Forms.OpenFileDialog();

		public OpenFileForm()
		{
      dlg.FilterIndex = 0;
		}

    public DialogResult ShowDialog(IWin32Window Owner)
    {
      return dlg.ShowDialog(Owner);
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
        // Returns the folder part of the chosen file; for example, C:\Data\a.txt gives C:\Data.
        return Path.GetDirectoryName(dlg.FileName);
      }
    }
    public void SetInitialDirectory(List<PersistenceLastUsed> LastUsedFiles)
    {
      try
      {
        // An empty list falls back to the documents path, otherwise entry 0 decides; a null list
        // ends up in the empty catch.
        if (LastUsedFiles.Count == 0) dlg.InitialDirectory = SpecialPathes.DocumentsLannevikAppNamePath;
        else dlg.InitialDirectory = Directory.GetMinPath(LastUsedFiles[0].PathFilename);
      }
      catch (Exception)
      {
      }
    }
    public string FileName { get { return dlg.FileName; } }
  }
}
