/*
 * Shows a countdown dialog that closes itself when the time runs out or OK or Cancel is pressed.
 * Init sets the texts and the number of seconds. Shown starts a ticker thread that polls every 100
 * ms, takes off one second every ten polls and updates the progress bar through Invoke. The button
 * callback only records the choice in static status and result fields; the ticker sees it and
 * closes the form. Result Ignore means the time ran out, and the static fields are shared by every
 * Wait instance.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using lannevik;
using lannevik.Delegates;
using lannevik.Actuator;

namespace lannevik.Dialog {
    public partial class Wait : Form {
        private int seconds_left_start;
        private int seconds_left;
        private string titel;
        private string info_text;
        /// <summary>
        /// Static, so these values are shared by all Wait instances.
        /// </summary>
        private static Status status;
        private static Thread ticker;
        private static Form owner;
        private static DialogResult result;

        public Wait() {
            InitializeComponent();
            Framework.Language.Paint(this);
            DialogScaling.ScaleDialog(this);
        }

        public void Init(int SecondsLeft, string Titel, string InfoText) {
            Text = Titel;
            labelHeader.Text = Titel;
            labelInfo.Text = InfoText;
            // The starting count is kept so SetValue can work out elapsed seconds.
            seconds_left			= SecondsLeft;
            titel					= Titel;
            info_text				= InfoText;
            seconds_left_start		= seconds_left;
        }

        private void Wait_Shown(object sender, EventArgs e) {
            if (owner != null) {
                Left = (owner.Left + (owner.Left + owner.Width))/2 - this.Width/2;
                Top = (owner.Top + (owner.Top + owner.Height))/2 - this.Height/2;
            }
            result = DialogResult.None;
            status = Status.Waiting;
            ticker = new Thread(Ticker);
            ticker.Start();
        }

        public DialogResult Result() { return result; }

        private void Callback(OkCancelResults OkCancelResult) {
            // Only the first press while Waiting counts; later presses are ignored.
            if (status != Status.Waiting) return;
            switch (OkCancelResult){
                case OkCancelResults.Ok		: status = Status.OkPressed;		result = DialogResult.OK; 		break;
                case OkCancelResults.Cancel	: status = Status.CancelPressed;	result = DialogResult.Cancel;	break;
            }
        }

        private void Ticker() {
            // Ignore marks a timeout unless a button press overwrites it; with SecondsLeft 0 the
            // loop never runs and the form closes at once with Ignore.
            result = DialogResult.Ignore;
            SetValue();
            int seconds_pause = 10;
            // SecondsLeft 3 takes about 30 polls of 100 ms, with the bar updated after every tenth
            // poll.
            while (seconds_left > 0) {
                seconds_pause--;
                if (seconds_pause == 0) {
                    seconds_left--;
                    SetValue();
                    seconds_pause = 10;
                }
                if (seconds_left > 0) {
                    Thread.Sleep(100);
                    // A press ends the loop at the next 100 ms check.
                    if ((status == Status.OkPressed) || (status == Status.CancelPressed)) {
                        seconds_left	= 0;
                        status			= Status.Closing;
                    }
                }
                else {
                    // Reached when the countdown hits zero.
                    status		= Status.Closing;
                }
            }
            this.Close();
        }

        private void Close() {
            if (this.InvokeRequired) {
                VoidVoidDelegate callback = new VoidVoidDelegate(this.Close);
                this.Invoke(callback);
            }
            else {
                // Setting DialogResult from result makes the modal loop end with that value.
                DialogResult = result;
                base.Close();
            }
        }

        new public DialogResult ShowDialog(Form Owner) {
            if (this.InvokeRequired) {
                VoidFormDelegate callback = new VoidFormDelegate(this.ShowDialog);
                Object[] paramsArray = new Object[] {Owner};
                return (DialogResult)this.Invoke(callback, paramsArray);
            }
            else {
                owner = Owner;
                // Blocks until the ticker closes the form, then returns the static result.
                base.ShowDialog();
                return result;
            }
        }
        
        public void SetValue() {
            if (this.InvokeRequired) {
                VoidVoidDelegate d = new VoidVoidDelegate(this.SetValue);
                this.Invoke(d);
            }
            else {
                // Start 10 and 4 left give done = 6 out of 10.
                int done = seconds_left_start - seconds_left;
                progressBarTimeLeft.SetValue(done, seconds_left_start);
            }
        }
    }
}
