/*
 * Hosts a report viewer, built in code and docked to fill the control, that loads a report file
 * and feeds it a SQLite connection string as a report parameter. Page changes in the viewer are
 * passed on through PageChanged with the new page number. Zoom and paging requests are clamped
 * before they reach the viewer. In the designer the inner viewer is created but never added, and
 * most members return early, so the control shows nothing there.
 */
namespace lannevik.Actuator
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using lannevik;
    using lannevik.StringExtensions;
    using fyiReporting.RdlViewer;

    public class FyiReportViewer : UserControl
    {
        private IContainer components;

        /// <summary>
        /// Read once, when the instance is constructed; every later design-time check in this class
        /// uses this stored value.
        /// </summary>
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        private string report_pathfilename;
        private string sqlite_pathfilename;

        private RdlViewer viewer;
        /// <summary>
        /// Local zoom value that ZoomIn and ZoomOut step from; it is seeded from the viewer so the
        /// first step starts at the viewer's own value.
        /// </summary>
        private float zoom = 1.0f;

        public FyiReportViewer()
        {
            this.InitializeComponent();

            // .NET Control erstellen, da fyiReporting.RdlViewer ausserhalb von VisualStudio erstellt wird
            this.viewer = new RdlViewer();
            // The viewer is created before the design-time return, so the field is set in both
            // modes and members without a design-time check, such as Count, still reach a viewer.
            this.viewer.Name = "RdlViewer";
            this.viewer.Dock = DockStyle.Fill;
            this.viewer.HideRunButton();
            this.viewer.ZoomMode = ZoomEnum.FitPage;
            // The only source of PageChanged; the handler turns each viewer navigation into one
            // event call.
            this.viewer.PageNavigation += new RdlViewer.PageNavigationEventHandler(viewer_PageNavigation);
            this.zoom = this.viewer.Zoom;

            // Design-Modus?
            if (this.Designtime)
                return;

            // Kontroll-Elemente in das Client-Steuerelement reinsetzen
            this.Controls.Add(this.viewer);
        }

        #region Eigenschaften

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="P:lannevik.Actuator.FyiReportViewer.ReportPathFilename">
        /// Bericht mit angehängten Pfad
        /// </summary
        public string ReportPathFilename
        {
            get { return this.report_pathfilename; }

            set
            {
                // Design-Modus?
                if (this.Designtime)
                    return;

                // The value is stored before the empty check, so the getter returns even an empty
                // value, while the report loaded earlier stays in the viewer.
                this.report_pathfilename = value;
                if (this.report_pathfilename.IsEmpty())
                    return;

                // System.Uri requires an absolute path here; a relative file name throws
                // UriFormatException.
                this.viewer.SourceFile = new System.Uri(this.report_pathfilename);
            }
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="P:lannevik.Actuator.FyiReportViewer.SQLitePathFilename">
        /// SqlIte-Datei mit angehängten Pfad
        /// </summary
        public string SQLitePathFilename
        {
            get { return this.sqlite_pathfilename; }

            set
            {
                // Design-Modus?
                if (this.Designtime)
                    return;

                // As with the report path, an empty value is stored but leaves the viewer's
                // earlier Parameters in place.
                this.sqlite_pathfilename = value;
                if (this.sqlite_pathfilename.IsEmpty())
                    return;

                // For C:\data\x.db this sets "ConnectionString=Data
                // Source=C:\data\x.db;Version=3;".
                this.viewer.Parameters = string.Format("ConnectionString={0}", "Data Source=" + this.sqlite_pathfilename + ";Version=3;");
            }
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="P:lannevik.Actuator.FyiReportViewer.Count">
        /// Seitenzahlen
        /// </summary
        public int Count
        {
            // No design-time check, so this reads the viewer's count even when the viewer is not
            // shown.
            get { return this.viewer.PageCount; }
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="P:lannevik.Actuator.FyiReportViewer.CurrentPage">
        /// Aktuelle Seite
        /// </summary
        public int CurrentPage
        {
            get { return this.viewer.PageCurrent; }
        }

        #endregion

        #region eigene Ereignisse

        /// <summary>
        /// Zeigt den aktuellen Seitenwechsel an.
        /// </summary>
        public event System.Action<int> PageChanged;

        #endregion

        #region Methoden

        #region private Methoden

        private void viewer_PageNavigation(object sender, PageNavigationEventArgs e)
        {
            if (this.Designtime)
                return;

            if (this.PageChanged != null)
            {
                // Passes the viewer's new page number.
                this.PageChanged(e.NewPage);
            }
        }

        #endregion


        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.Rebuild">
        /// Baut die Berichtsansicht neu auf.
        /// </summary
        public void Rebuild()
        {
            // Design-Modus?
            if (this.Designtime)
                return;

            this.viewer.Rebuild();
            // Hides the run button again after the rebuild, keeping the look set up in the
            // constructor.
            this.viewer.HideRunButton();
        }

        /// <param name="Owner" $transf_mode="A" $transf_map_tags="yes">
        /// Owner-Dialog
        /// </param
        /// <param name="PrinterName" $transf_mode="A" $transf_map_tags="yes">
        /// Drucker-Name. Druckerauswahl-Dialog falls nicht angegeben
        /// </param
        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.Print(System.Windows.Forms.Form,System.String)">
        /// Druckt den Bericht ohne das SeitenEinrichten-Dialog.
        /// </summary
        public void Print(Form Owner, string PrinterName)
        {
            // The wait cursor is switched off on both normal exits: a cancelled dialog and a
            // finished print.
            lannevik.Dialog.Feedback.WaitCursor(true);

            System.Drawing.Printing.PrintDocument doc = new System.Drawing.Printing.PrintDocument();
            // StandardPrintController prints without the progress dialog that a PrintDocument
            // shows by default.
            doc.PrintController = new System.Drawing.Printing.StandardPrintController();
            // With no printer name, the dialog writes the chosen printer into doc's settings; any
            // result other than OK ends without printing.
            if (PrinterName.IsEmpty())
            {
                PrintDialog dlg = new PrintDialog() { Document = doc };
                if (dlg.ShowDialog(Owner) != DialogResult.OK)
                {
                    lannevik.Dialog.Feedback.WaitCursor(false);
                    return;
                }
            }
            else
            {
                doc.PrinterSettings.PrinterName = PrinterName;
            }

            this.viewer.Print(doc);

            lannevik.Dialog.Feedback.WaitCursor(false);
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.ZoomIn">
        /// Vergrößert den Zoomfaktor der Seitenansicht
        /// </summary
        public void ZoomIn()
        {
            // Steps of 0.1 capped at 2.0, e.g. 1.95 becomes 2.05 and is clamped to 2.0.
            this.zoom += 0.1f;
            if (this.zoom > 2.0f)
                this.zoom = 2.0f;

            this.viewer.Zoom = this.zoom;
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.ZoomOut">
        /// Verkleinert den Zoomfaktor der Seitenansicht
        /// </summary
        public void ZoomOut()
        {
            // Steps of 0.1 with a floor of 0.5, e.g. 0.55 becomes 0.45 and is clamped to 0.5.
            this.zoom -= 0.1f;
            if (this.zoom < 0.5f)
                this.zoom = 0.5f;

            this.viewer.Zoom = this.zoom;
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.PreviousPage">
        /// Blättert eine Seite zurück
        /// </summary
        public void PreviousPage()
        {
            int page = this.viewer.PageCurrent - 1;
            // On page 1 the target stays 1.
            if (page < 1)
                page = 1;

            this.viewer.PageCurrent = page;
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.NextPage">
        /// Blättert eine Seite vor
        /// </summary
        public void NextPage()
        {
            int page = this.viewer.PageCurrent + 1;
            // With 5 pages, page 5 stays 5; with 0 pages the target becomes 0.
            if (page >= this.viewer.PageCount)
                page = this.viewer.PageCount;

            this.viewer.PageCurrent = page;
        }

        /// <summary $transf_mode="A" $transf_map_tags="yes" id="M:lannevik.Actuator.FyiReportViewer.Page(System.Int32)">
        /// Blättert eine bestimmte Seite ein
        /// </summary
        public void Page(int Index)
        {
            int page = Index;
            // Lower bound first, then upper: Index 0 gives 1 and Index 9 with 5 pages gives 5, but
            // with 0 pages the second clamp lowers 1 to 0.
            if (page < 1)
                page = 1;
            if (page >= this.viewer.PageCount)
                page = this.viewer.PageCount;

            this.viewer.PageCurrent = page;
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here; the viewer is a child control and is
            // disposed through the base class along with the Controls collection.
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the design-time size and turns off automatic scaling; the viewer is added in the
        /// constructor, not here.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.None;
            this.Name = "ReportViewer";
            this.Size = new System.Drawing.Size(458, 307);
            this.ResumeLayout(false);
        }

        #endregion
    }

}
