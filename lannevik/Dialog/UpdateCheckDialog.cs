/*
 * Shows a dialog that fetches the latest published version from an update server, compares it with
 * the running version and offers to download and start a newer installer. Shown leads to
 * CheckUpdateAvailable, CheckVersion and GetVersion, which fill the labels and enable the update
 * button only when the server's version is newer. RunUpdate downloads into the temporary folder
 * and shows a logging window whose Ok runs the installer and exits the application.
 * PeriodicalCheck wraps Display so the check runs only after the stored last check is old enough,
 * and it persists the time and the auto-check setting.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Actuator.Dialog;
using lannevik.Basic;
using lannevik.Crypt;
using lannevik.Framework;
using lannevik.IO;
using lannevik.IO.Http;
using static lannevik.Framework.Persistence;
using lannevik.Sys;
using lannevik.Sys.Log;
using lannevik.Types;
using ApplicationOptions = lannevik.Framework.Persistence.ApplicationOptions;

namespace lannevik.Dialog
{
	using Text = lannevik.Types.Text;
	public partial class UpdateCheckDialog : xForm
	{
		/// <summary>
		/// Set together with filename by RunUpdate and read by StartUpdate to locate the downloaded
		/// installer.
		/// </summary>
		private string temporary_path;
		private string filename;
		private Logging log;
		/// <summary>
		/// Set by StartUpdate and returned as the first value of Display.
		/// </summary>
		private bool restart_needed;

		Label label_VersionCurrent;
		Label labelVersionCurrentText;
		Label labelVersionActualText;
		Label label_VersionActual;
		Label labelStatusText;
		Label label_Status;
		PictureBox pictureBox;
		CheckBox checkBox_AutoUpdateCheck;
		LightButton buttonUpdate;
		LightButton buttonHomepage;
		OkCancel okCancel;

		public UpdateCheckDialog()
		{
			InitializeComponent();
		}

		private void UpdateCheck_Load(object sender, EventArgs e)
		{
			Text = Credits.Name;
			Icon = Credits.Icon;

			pictureBox.Image = Properties.Resources.help;

		    Language.Paint(this);
			// Scaling runs after Language.Paint, so controls are sized with their translated texts
			// in place.
			Scale(Setting.FontSize, true);
		}


		private void UpdateCheck_Shown(object sender, EventArgs e)
		{
			Text += " - " + Credits.Name;
			labelVersionCurrentText.Text = Credits.Version;
			labelVersionActualText.Text = "???";
			labelStatusText.Text = Language.Translate["UpdateCheckDialog.MsgUnknown"];
			DialogScaling.ScrollIntoView(this);
			// Paints the placeholder values before the network request in CheckUpdateAvailable,
			// which runs on the UI thread and blocks it.
			Refresh();
			CheckUpdateAvailable();
		}


	    /// <summary>
	    /// Blocks until the dialog closes, then returns whether an update was started and the final
	    /// state of the auto-check box.
	    /// </summary>
	    public static (bool, bool) Display(Form Owner, bool PeriodicalVersionCheck)
	    {
	        UpdateCheckDialog ucd = new UpdateCheckDialog();
	        ucd.PeriodicalVersionCheck = PeriodicalVersionCheck;
	        ucd.ShowDialog(Owner);
	        return (ucd.restart_needed, ucd.PeriodicalVersionCheck);
	    }


		Text GetVersion()
		{
			// The hashed seed is the only identification sent to the server.
			Text seed = Credits.MasterKey + SpecialPathes.ExeNameAI;

			if (seed.Contains("TaxiLogbuch"))
			{
				buttonUpdate.Visible = false;
			}

			Text req = Hashing.GetHashString(seed);

			HttpClient http = new HttpClient("www.updates.example", "", "", "");
			http.UseProxy = false;

			req = "?mid=softwareinfos&data=" + req;

			string result = http.Get(req);

			// The version is taken from the response text that follows the first "<p>", by looking
			// for the value after "Version:".
			int p = result.IndexOf("<p>");
			Text res1 = result.Subtext(p);
			Text res2 = LicenseCode.GetParseInfo(res1, "Version:");

			return res2;
		}


		/// <summary>
		/// Compares two version texts as versions, so "1.10" is newer than "1.9"; when one of them
		/// is no version, they are compared as text.
		/// </summary>
		internal static int CompareVersions(string Left, string Right)
		{
			return System.Version.TryParse(Left, out System.Version left) && System.Version.TryParse(Right, out System.Version right)
				? left.CompareTo(right)
				: Left.CompareTo(Right);
		}

		/// <summary>
		/// Returns 1 when the server's version is not newer, 0 when it is newer, and -1 when
		/// fetching or comparing throws. For server "1.10" and running "1.9", CompareVersions is
		/// positive, so the result is 0 and the update is offered.
		/// </summary>
		int CheckVersion()
		{
			int result = -1;


			try
			{
				string text = GetVersion();

				labelVersionActualText.Text = text;

				if (CompareVersions(text, Credits.Version) <= 0)
				{
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			catch (Exception)
			{
			}

			return result;
		}

		private void buttonHomepage_Click(object sender, EventArgs e)
		{
			Credits.Web();
		}

		private void buttonUpdate_Click(object sender, EventArgs e)
		{
			RunUpdate();
		}

		void CheckUpdateAvailable()
		{
			Feedback.WaitCursor(true);

			labelStatusText.Text = Language.Translate["UpdateCheckDialog.MsgTry"];

			int result = CheckVersion();

			if (result == 1)
			{
				labelStatusText.Text = Language.Translate["UpdateCheckDialog.MsgSameVersion"];
				pictureBox.Image = Properties.Resources.tick;
			}
			else if (result == 0)
			{
				buttonUpdate.Enabled = true;
				labelStatusText.Text = Language.Translate["UpdateCheckDialog.MsgPleaseUpdate"];
				pictureBox.Image = Properties.Resources.exclamation;
			}
			else
			{
				labelStatusText.Text = Language.Translate["UpdateCheckDialog.MsgFailed"];
				pictureBox.Image = Properties.Resources.error;
			}

			okCancel.DetailsEnabled = OkClickStyles.Ok;

			Feedback.WaitCursor(false);
		}


		/// <summary>
		/// For a version of 1.10, the name is Credits.Name followed by "-1.10.exe".
		/// </summary>
		string PrepareDownloadFilename(string Version)
		{
			using (Text buffer = new Text())
			{
				buffer.Append(Credits.Name, "-", Version, ".exe");
				return buffer.ToString();
			}
		}


		bool RunUpdate()
		{
			// The dialog stays disabled until CancelUpdate enables it again.
			Enabled = false;
			Feedback.WaitCursor(true);
			bool ok = true;

			log = Logging.Create();
			// Wired before the window is shown, so the user's Ok or Cancel after the download
			// reaches StartUpdate or CancelUpdate.
			log.ClickedOk += StartUpdate;
			log.ClickedCancel += CancelUpdate;

			log.OkCancelStyle = OkClickStyles.OkCancel;
			log.DetailsEnabled = OkClickStyles.None;
			log.TranslationPrefix = "UpdateCheckDialog";
			log.ShowDialog(this);
			log.LogStatus("MsgTry");

			// The version is fetched again here to name the file to download, rather than reusing
			// the label text.
			Text version = GetVersion();
			filename = PrepareDownloadFilename(version);

			Text path = "/bin/";

			temporary_path = SpecialPathes.TmpPath;

			try
			{
				log.LogStatus("MsgDownloadStarted");

				// Progress is reported through log.Progress, and the file lands at temporary_path
				// plus filename, the same path StartUpdate runs.
				ok = FileAccess.DownloadFile("http://www.updates.example" + path + filename, temporary_path + filename, log.Progress);

				if (ok)
				{
					log.Log("MsgDownloadComplete");
					log.Progress(100.0);
					log.StatusTranslate("MsgStartUpdate", null);
					log.OkCancelStyle = OkClickStyles.OkCancel;
					log.DetailsEnabled = OkClickStyles.Ok;
				}
				else
				{
					log.LogStatus("MsgErrDownloadFaild");
					log.OkCancelStyle = OkClickStyles.OkCancel;
					log.DetailsEnabled = OkClickStyles.Cancel;
					log.Progress(100.0);
					ok = false;
				}
			}
			catch (Exception)
			{
				ok = false;
			}

			return ok;
		}

		/// <summary>
		/// Starts the downloaded installer first, then exits the application, and kills the process
		/// if Exit throws.
		/// </summary>
		private void StartUpdate(object sender, Logging Log)
		{
			File.Execute(temporary_path + filename, "");
			
			
			try
			{
				Application.Exit();
			}
			catch (Exception)
			{
				Processes.KillCurrentProcess();
			}

			restart_needed = true;
		}

		private void CancelUpdate(object sender, Logging Log)
		{
			Enabled = true;
			log.Close();
		}


		/// <summary>
		/// Returns true only when the user started an update, and in that case it has already
		/// called Application.Exit.
		/// </summary>
		public static bool PeriodicalCheck(Form Owner, CallbackDelegate CloseCallback)
		{
			bool ret = false;

			VersionCheckRecord rec = ApplicationOptions.Load<VersionCheckRecord>();

			if (rec.PeriodicalVersionCheck)
			{
				Logger.Write(MsgLogLevel.Normal, "UpdateCheck:", "Enabled");

				TimeStamp now = TimeStamp.Now;
				TimeStamp last = now.Clone();

				// The copy is moved back by the interval given to Sub, so the dialog opens only
				// when the last check is older than that.
				last.Sub(0, 0, 7, 0, 0, 0);

				if (last > rec.LastTimeChecked)
				{
					Logger.Write(MsgLogLevel.Normal, "UpdateCheck:", " Last time checked " + rec.LastTimeChecked);
					(ret, rec.PeriodicalVersionCheck) = Display(Owner, rec.PeriodicalVersionCheck);
					// The time is saved whatever the check's outcome, so a failed check also
					// defers the next one.
					rec.LastTimeChecked = now;
					ApplicationOptions.Save(rec);

					Logger.Write(MsgLogLevel.Normal, "UpdateCheck:", "Done");

					if (ret)
					{
						Logger.Write(MsgLogLevel.Normal, "UpdateCheck:", "Update initiated");
						Application.Exit();
						return ret;
					}
				}
				else
				{
					Logger.Write(MsgLogLevel.Normal, "UpdateCheck:", "Deferred");
				}
			}
			else
			{
				Logger.Write(MsgLogLevel.Normal, "UpdateCheck", "Disabled");
			}

			return ret;
		}

	    /// <summary>
	    /// Backed by the checkbox, so a value set before ShowDialog is the initial state, and
	    /// reading it after close gives the user's choice.
	    /// </summary>
	    public bool PeriodicalVersionCheck
	    {
	        get => checkBox_AutoUpdateCheck.Checked;
	        set => checkBox_AutoUpdateCheck.Checked = value;
	    }
	}
}
