/*
 * Shows a dialog that checks the license code given through Code and reports the result. Load
 * hides the warning and tick images, and Shown creates the RunAction for RequestLicense and sets
 * the status caption. RequestLicense cleans up the code, gets an answer list from
 * LicenseCode.GetLicense and compares it. It then passes a translated message to VisualizeError or
 * VisualizeState, which replace the busy circle with the matching image. Status stays UNDEFINED
 * until one of those two runs.
 */
namespace lannevik.Dialog
    {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Basic;
    using lannevik.Framework;
    using lannevik.Universal;
    using Properties;

    using TransformString = lannevik.Transform.TransformString;
    using Text = lannevik.Types.Text;

    using Language = lannevik.Framework.Language;
    using lannevik.Threads;
    using lannevik.Actuator;
    using static lannevik.Framework.Persistence;

    /// <summary>
    /// LicenseCheckDialog
    /// </summary>
    public partial class LicenseCheckDialog : xForm
        {
        public LicenseCheckDialog()
            {
            InitializeComponent();
            }

        #region Events
        private void LicenseCheckDialog_Load(Object sender, EventArgs e)
            {
            Language.Paint(this);
            pictureBox_Warning.BackgroundImage = Properties.Resources.warning;
            // Both images stay hidden until a result arrives, and the busy circle covers the same
            // spot at (13,13) meanwhile.
            pictureBox_Warning.Visible = false;
            pictureBox_Ok.BackgroundImage = Properties.Resources.big_tick;
            pictureBox_Ok.Visible = false;
            this.ScalePrefix();
            }

        /// <summary>
        /// Holds the RunAction that wraps RequestLicense and is created in Shown.
        /// </summary>
        Run request_license;

        private CommonStatus status = CommonStatus.UNDEFINED;

        private void LicenseCheckDialog_Shown(Object sender, EventArgs e)
            {
            request_license = new RunAction(RequestLicense);
            this.AsyncScaleRestorePosition(FormAndControls.FormResizeMode.Disabled, null, null);
            label_Status.Text = Language.Translate["LicenseDialog.MsgTry"];
            }
        #endregion

        #region Tasks
        private void RequestLicense()
            {
            // ok stays false unless the comparison or the interim status succeeds. Any exception
            // inside the try, including one from a null Code, ends in the general error message.
            Boolean ok = false;
            Text text;
            List<String> answer;

            try
                {
                // The trimmed code, after ToSpecialChar('-'), is written back to Code.Code, so the
                // caller holds the same code that is sent to GetLicense.
                text = Code.Code;
                text.Trim();
                text.ToSpecialChar('-');
                Code.Code = text;
                Code.MainPartApp = CreditsBase.MasterKey;
                answer = LicenseCode.GetLicense(CreditsBase.Weli, text, default);
                // The first answer element is parsed into Code.Handle and is also used below as
                // the result code that picks the message.
                Code.Handle = TransformString.StringToInt64(answer[0]);
                ok = LicenseCode.Compare(Code, CreditsBase.Weli);
                // When the comparison fails with result "1009", an interim status from App is
                // tried. If it succeeds, its list replaces answer, so answer[3] and answer[4]
                // below come from it.
                if (ok == false && answer[0] == "1009")
                    {
                    Boolean b = App.GetInterimsStatus(out var answer2);
                    if (b == true)
                        {
                        ok = b;
                        answer = answer2;
                        }
                    }
                }
            catch (Exception)
                {
                text = Language.Translate["LicenseDialog.MsgError"];
                DirectInvoker.ActionInvoke<String>(this, nameof(VisualizeError), text);
                return;
                }

            if (!ok)
                {
                // "1008" and "1009" each get their own text, and any other result gets the
                // unknown-failure text.
                switch (answer[0])
                    {
                    case "1008":
                        text = Language.Translate["LicenseDialog.MsgFailExpired"];
                        break;
                    case "1009":
                        text = Language.Translate["LicenseDialog.MsgFailLimitReached"];
                        break;
                    default:
                        text = Language.Translate["LicenseDialog.MsgFailUnknown"];
                        break;
                    }

                DirectInvoker.ActionInvoke<String>(this, nameof(VisualizeError), text);
                return;
                }

            // answer[3] is appended to the success text, and answer[4] becomes Code's grant
            // options.
            text = Language.Translate["LicenseDialog.MsgOk"] + answer[3]; // Validity date/time
            Code.GrantOptions = answer[4]; // Grant options
            DirectInvoker.ActionInvoke<String>(this, nameof(VisualizeState), text);
            }

        private void VisualizeError(String Msg)
            {
            // Removing and disposing the circle reveals the warning image underneath, and
            // DetailsEnabled changes from the designer's None to Ok.
            this.Controls.Remove(suspenderCircle);
            suspenderCircle.Dispose();
            pictureBox_Warning.Visible = true;
            pictureBox_Warning.BringToFront();
            label_StatusText.Text = Msg;
            status = CommonStatus.FAIL;
            okCancel.DetailsEnabled = OkClickStyles.Ok;
            }

        private void VisualizeState(String Msg)
            {
            // Same steps as VisualizeError, but with the tick image and status OK.
            this.Controls.Remove(suspenderCircle);
            suspenderCircle.Dispose();
            pictureBox_Ok.Visible = true;
            pictureBox_Ok.BringToFront();
            label_StatusText.Text = Msg;
            status = CommonStatus.OK;
            okCancel.DetailsEnabled = OkClickStyles.Ok;
            }
        #endregion

        #region Properties
        /// <summary>
        /// Licensecode
        /// </summary>
        public LicenseCode Code
            {
            // The getter is private, so callers can only set the code that RequestLicense reads.
            private get;
            set;
            }

        /// <summary>
        /// CommonStatus
        /// </summary>
        public CommonStatus Status
            {
            get
                {
                return this.status;
                }
            }
        #endregion
        }
    }
