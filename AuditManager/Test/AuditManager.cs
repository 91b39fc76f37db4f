/*
 * Main window: on load it sets the language from the executable's name, restores saved options and
 * initializes the panel. Once shown, given two command-line arguments it selects with both and
 * uploads the second, compressing when a third reads "compress" in any case; failures there are
 * silently ignored.
 */
using System;
using System.Windows.Forms;

using lannevik;
using lannevik.Actuator;
using lannevik.Actuator.Panels;
using lannevik.Framework;
using lannevik.Types;
using lannevik.IO;
using lannevik.Dialog;
using AuditManager.Structure;

namespace Test {
	public partial class AuditManager : Form {
		public AuditManager () {
			InitializeComponent ();
			DialogScaling.Scale (this);
		}

		private void Main_Load (object sender, EventArgs e) {
			// Skips runtime setup inside the designer.
			if (Setting.Designtime) {
				return;
			}

			Text BaseName = new Text (SpecialPathes.ExeNameAI);
			// Keeps only the text after the last backslash.
			var Parts = BaseName.Split ('\\');
			BaseName = Parts [Parts.Count - 1];

			Language.Init ((Text) "en", Language.LanguageUsage.Current, BaseName);
			Language.Paint (this);
			this.Text = Credits.Copyright;
			Persistence.Load (Vars.appOptions, Vars.Scramble);
			auditManagerPanel.Init ();
		}

		private void Main_Shown (object sender, EventArgs e) {
			Interaction.ForceForeground (this);

			try {
				string [] Arguments = Environment.GetCommandLineArgs ();
				// Index 0 holds the program path.
				if (Arguments.Length > 2) {
					auditManagerPanel.Select (Arguments [1], Arguments [2]);
					bool Compress = false;
					if (Arguments.Length > 3) {
						try {
							Compress = Arguments [3].ToLower () == "compress";
						} catch (Exception) {
						}
					}
					auditManagerPanel.Upload (Arguments [2], Compress);
				}
			} catch (Exception) {
			}
		}
	}
}
