/*
 * Settings panel holding the paths of external tools (CHM compiler, XeLaTeX, PDF viewer, RTF),
 * with buttons that download installers for two of them.
 */
using System;
using System.Windows.Forms;

using lannevik.Dialog;
using lannevik.Universal;

namespace Documenter.Actuator
{
    public partial class Pathes : UserControl
    {
        Documenter.Actuator.OnlineInstaller installer;

        #region Constructors/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Pathes"/> class.
        /// </summary>
        public Pathes()
        {
            InitializeComponent();
        }
        #endregion

        #region Hooks
        private void Pathes_Load(object sender, EventArgs e)
        {
            // Returns at design time so the tooltip is attached only in the running program.
            if (lannevik.Framework.Setting.Designtime)
                return;

            tooltip_data.Compound(iconButton_Xetex);
        }
        private void iconButton_HtmlWorkshop_Click(object sender, EventArgs e)
        {
            // Each click creates a new installer and stores it in the field, replacing any earlier
            // one.
            installer = new Documenter.Actuator.OnlineInstaller();
            installer.DownloadInstaller(this.ParentForm, "htmlhelp.exe");
        }

        private void iconButton_Xetex_Click(object sender, EventArgs e)
        {
            installer = new Documenter.Actuator.OnlineInstaller();
            installer.DownloadInstaller(this.ParentForm, "xetex_install.exe");
        }

        #endregion
        #region Variables

        /// <summary>
        /// Field initialisers run before the constructor body, so this exists when Load fires.
        /// </summary>
        lannevik.Universal.ToolTipData tooltip_data = new ToolTipData("Pathes", "InstallXetex", "InstallXetexText");

        #endregion

        #region Methods
        #endregion
    }
}
