/*
 * Hosts a user control that takes a source and a compare folder, runs a FileComparer worker on
 * them and shows its log, progress bar and counter line. The constructor hands the log list and
 * progress bar built by the designer to the FileComparer and subscribes to its done and progress
 * callbacks. Start checks both paths, locks the folder selectors and starts the worker. The done
 * callback unlocks the selectors, and each progress report rebuilds the counter line. Both
 * callbacks may arrive from the worker thread and are moved to the UI thread before any control is
 * touched.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik;
using lannevik.Actuator.Dialog;
using lannevik.FileComparing;
using lannevik.Framework;
using lannevik.IO;
using lannevik.Threads;
using lannevik.Types;
using lannevik.Universal;

namespace lannevik.Actuator {
  using Text = lannevik.Types.Text;
  public class FileComparerActuator : UserControl {
    /// <summary>
    /// Internal so the hosting dialog can add its own done handler and read and set CommonStatus on
    /// the same comparer this control starts.
    /// </summary>
    internal FileComparer FileComparer;

    #region Constructor, Init
    //--------------------------------------------------------------------------
    public FileComparerActuator() {
      InitializeComponent();
      // InitializeComponent must run first, because the log list and progress bar handed over here
      // are created there and would still be null before it.
      FileComparer          = new FileComparer( logList);
      FileComparer.DoneCallback += Done;
      FileComparer.ProgressBar = progressBar_Progress;
      FileComparer.ProgressCallback += FileComparerProgressCallback;
      }


    #endregion

    #region Public method Start
    //--------------------------------------------------------------------------
    public bool Start() {
      // A failed path check still raises the done callback, so handlers of DoneCallback reset the
      // UI even though no worker was started.
      if (!Directory.PathExists( folderSelection_SourcePath.Text)) {
        FileComparer.OnDoneCallback( new EventArgs());
        return false;
        }

      if (!Directory.PathExists( folderSelection_ComparePath.Text)) {
        FileComparer.OnDoneCallback( new EventArgs());
        return false;
        }

      // The folder selectors stay locked while the worker runs; Done unlocks them again.
      EnableHandler( false);
      FileComparer.StartWorker( folderSelection_SourcePath.Value, folderSelection_ComparePath.Value);
      return true;
      }
    #endregion

    #region Private method Done
    //--------------------------------------------------------------------------
    private void Done() {
      // This handler is subscribed in the constructor before the dialog's own handler, so the
      // selectors are unlocked before the dialog may close the form.
      EnableHandler( true);
      }

    /// <summary>
    /// Done may arrive from the worker thread, so the call is marshalled to the UI thread before
    /// the controls are touched.
    /// </summary>
    private void EnableHandler( bool Enable) {
      if (InvokeRequired) {
        // Invoke blocks the calling thread until the UI thread has run this call again, and that
        // second call takes the direct branch below.
        Invoke( new Action<bool>( EnableHandler), new object[] {Enable});
        return;
        }

      folderSelection_SourcePath.Enabled = Enable;
      folderSelection_ComparePath.Enabled = Enable;
      }

    /// <summary>
    /// Rebuilds the counter line on every progress report. Percent is formatted with "#0.0", so
    /// 42.34 shows as "42.3" and 0 as "0.0".
    /// </summary>
    private void FileComparerProgressCallback( long ObjDoneWithoutErrors, long ObjectsWithErrors, long ObjectsTotal, double Percent) {
      if (InvokeRequired) {
        // The invoker is given this method by its name as a string, so renaming the method breaks
        // the marshalled call.
        GenericInvoker.GenericActionInvoker<long, long, long, double>( this, "FileComparerProgressCallback", ObjDoneWithoutErrors, ObjectsWithErrors, ObjectsTotal, Percent);
        return;
        }

      var Text = new Text();
      Text.Append( Language.Translate["FileComparing.ObjDoneWithoutErrors"], ObjDoneWithoutErrors, ", ");
      Text.Append( Language.Translate["FileComparing.ObjectsWidthErrors"], ObjectsWithErrors, ", ");
      Text.Append( Language.Translate["FileComparing.ObjectsTotal"], ObjectsTotal, ", ");
      Text.Append( Language.Translate["FileComparing.Progress"], Percent.ToString( "#0.0"), "%");
      valueLabel_Counters.Text = (string)Text;
      // The text is read into the label before it is disposed.
      Text.Dispose();
      }
    #endregion

    #region public properties
    //--------------------------------------------------------------------------
    public string SourcePath {
      // The paths live only in the folder selectors. The hosting dialog writes them when the form
      // is shown and reads them back on every closing attempt.
      get => folderSelection_SourcePath.Value;
      set => folderSelection_SourcePath.Value = value;
      }

    public string ComparePath {
      get => folderSelection_ComparePath.Value;
      set => folderSelection_ComparePath.Value = value;
      }

    #endregion

    #region private / internal properties
    #endregion

    #region Form Designer part
    //--------------------------------------------------------------------------
    private IContainer components;
    private lannevik.Actuator.Dialog.FolderSelection folderSelection_SourcePath;
    private Label label_SourcePath;
    private Label label_ComparePath;
    private lannevik.Actuator.Dialog.FolderSelection folderSelection_ComparePath;
    private LogList logList;
    private Label label_Progress;
    private ProgressBeam progressBar_Progress;
    private Label label_Counters;
    private ValueLabel valueLabel_Counters;

    protected override void Dispose( bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
        }

      base.Dispose( disposing);
      }

    /// <summary>
    /// Both selectors, the progress bar and the counter line stretch with the control's width. The
    /// log list below them also stretches in height.
    /// </summary>
    private void InitializeComponent() {
      label_SourcePath = new Label();
      label_ComparePath = new Label();
      label_Progress = new Label();
      progressBar_Progress = new ProgressBeam();
      logList = new LogList();
      folderSelection_ComparePath = new lannevik.Actuator.Dialog.FolderSelection();
      folderSelection_SourcePath = new lannevik.Actuator.Dialog.FolderSelection();
      label_Counters = new Label();
      valueLabel_Counters = new ValueLabel();
      SuspendLayout();
      // 
      // label_SourcePath
      // 
      label_SourcePath.AutoSize = true;
      label_SourcePath.Location = new System.Drawing.Point(3, 5);
      label_SourcePath.Name = "label_SourcePath";
      label_SourcePath.Size = new System.Drawing.Size(63, 13);
      label_SourcePath.TabIndex = 0;
      label_SourcePath.Text = "SourcePath";
      // 
      // label_ComparePath
      // 
      label_ComparePath.AutoSize = true;
      label_ComparePath.Location = new System.Drawing.Point(3, 34);
      label_ComparePath.Name = "label_ComparePath";
      label_ComparePath.Size = new System.Drawing.Size(71, 13);
      label_ComparePath.TabIndex = 2;
      label_ComparePath.Text = "ComparePath";
      // 
      // label_Progress
      // 
      label_Progress.AutoSize = true;
      label_Progress.Location = new System.Drawing.Point(3, 74);
      label_Progress.Name = "label_Progress";
      label_Progress.Size = new System.Drawing.Size(48, 13);
      label_Progress.TabIndex = 4;
      label_Progress.Text = "Progress";
      // 
      // progressBar_Progress
      // 
      progressBar_Progress.AlertColor = System.Drawing.Color.Red;
      progressBar_Progress.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      progressBar_Progress.Location = new System.Drawing.Point(142, 70);
      progressBar_Progress.Name = "progressBar_Progress";
      progressBar_Progress.ProgressColor = System.Drawing.Color.Lime;
      progressBar_Progress.Size = new System.Drawing.Size(407, 23);
      progressBar_Progress.TabIndex = 5;
      progressBar_Progress.Text = "progressBar";
      progressBar_Progress.Value = 0;
      // 
      // logList
      // 
      logList.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
      logList.FullRowSelect = true;
      logList.HideSelection = false;
      logList.LanguagePrefix = "LogList";
      logList.Location = new System.Drawing.Point(0, 124);
      logList.Name = "logList";
      logList.Selected = -1;
      logList.Size = new System.Drawing.Size(549, 180);
      logList.TabIndex = 60;
      logList.View = View.Details;
      // 
      // folderSelection_ComparePath
      // 
      folderSelection_ComparePath.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      folderSelection_ComparePath.Location = new System.Drawing.Point(142, 34);
      folderSelection_ComparePath.Name = "folderSelection_ComparePath";
      folderSelection_ComparePath.Size = new System.Drawing.Size(407, 22);
      folderSelection_ComparePath.TabIndex = 3;
      folderSelection_ComparePath.Value = "";
      // 
      // folderSelection_SourcePath
      // 
      folderSelection_SourcePath.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      folderSelection_SourcePath.Location = new System.Drawing.Point(142, 5);
      folderSelection_SourcePath.Name = "folderSelection_SourcePath";
      folderSelection_SourcePath.Size = new System.Drawing.Size(407, 22);
      folderSelection_SourcePath.TabIndex = 1;
      folderSelection_SourcePath.Value = "";
      // 
      // label_Counters
      // 
      label_Counters.AutoSize = true;
      label_Counters.Location = new System.Drawing.Point(3, 98);
      label_Counters.Name = "label_Counters";
      label_Counters.Size = new System.Drawing.Size(37, 13);
      label_Counters.TabIndex = 7;
      label_Counters.Text = "Status";
      // 
      // valueLabel_Counters
      // 
      valueLabel_Counters.Anchor = (((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
      valueLabel_Counters.Location = new System.Drawing.Point(140, 98);
      valueLabel_Counters.Name = "valueLabel_Counters";
      valueLabel_Counters.Size = new System.Drawing.Size(409, 13);
      valueLabel_Counters.TabIndex = 8;
      valueLabel_Counters.Text = ".";
      valueLabel_Counters.Value = ".";
      // 
      // FileComparerActuator
      // 
      AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(label_Counters);
      Controls.Add(valueLabel_Counters);
      Controls.Add(progressBar_Progress);
      Controls.Add(label_Progress);
      Controls.Add(logList);
      Controls.Add(label_ComparePath);
      Controls.Add(folderSelection_ComparePath);
      Controls.Add(label_SourcePath);
      Controls.Add(folderSelection_SourcePath);
      Name = "FileComparerActuator";
      Size = new System.Drawing.Size(549, 307);
      ResumeLayout(false);
      PerformLayout();
      }

    #endregion
    }
  }
