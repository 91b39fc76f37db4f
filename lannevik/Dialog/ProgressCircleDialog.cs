/*
 * Shows a borderless, non-modal progress dialog with a spinning circle, a title line, a text line
 * and an OK/Cancel bar. Title and Text only store strings, and the labels pick them up when
 * RefreshCallback fires and runs RefreshShownValues. The bar's choice is passed on as the
 * ClickedOk or ClickedCancel event.
 */
using System;
using System.Windows.Forms;

using lannevik.Actuator;
using lannevik.Dialog.FrameworkDialogs;
using lannevik.Framework;
using lannevik.Threads;
using lannevik.Types;

namespace lannevik.Dialog
{
	using Text = lannevik.Types.Text;


    public partial class ProgressCircleDialog : NonModalForm
    {
        public event EventHandler<ProgressCircleDialog> ClickedCancel;
        public event EventHandler<ProgressCircleDialog> ClickedOk;

        private Text titel;
        private Text text;

        private Text refresh_text = new Text();

        public Func<double> ProgressCallback;

        public ProgressCircleDialog() : base()
        {
            InitializeComponent();

            // In the designer, the refresh hook and font scaling are skipped.
            if (DesignMode) return;

            okCancel.DetailsEnabled = OkClickStyles.None;

            RefreshCallback += RefreshShownValues;

			DialogScaling.Scale((Control)this, Setting.FontSize);
        }

        public new static ProgressCircleDialog Create(string Name=null)
        {
            // A null name falls back to the type name as the instance name.
            if (Name != null)
                return Create<ProgressCircleDialog>(Name);
            else
                return Create<ProgressCircleDialog>("ProgressCircleDialog");
        }

        public new void Show()
        {
            base.Show();
        }

        private void RefreshShownValues(object sender, EventArgs e)
        {
            // The one buffer serves both labels, so it is cleared before each Append; without
            // that, the text line would start with the title.
            refresh_text.Clear();
            refresh_text.Append(titel);
            labelInfo.Text = refresh_text;

            refresh_text.Clear();
            refresh_text.Append(text);
            label_Text.Text = refresh_text;
        }

        public string Title
        {
            get
            {
                return titel;
            }
            set
            {
                titel = value;
            }
        }

        /// <summary>
        /// The override keeps the value in its own field, so the form caption is never set and the
        /// string appears only in the second label.
        /// </summary>
        public override string Text
        {
            get => text;
            set => text = value;
        }

        private void okCancel_Choosen(OkCancelResults Result)
        {
            // Any other result raises no event.
            switch (Result)
            {
                case OkCancelResults.Ok: ClickedOk?.Invoke(this, this); break;
                case OkCancelResults.Cancel: ClickedCancel?.Invoke(this, this); break;
            }
        }

        private void ProgressDialog_Shown(object sender, EventArgs e)
        {
            Activate();
        }

        public OkClickStyles OkClickStyle
        {
            get { return okCancel.Style; }
            set { okCancel.Style = value; }
        }
        public OkClickStyles DetailsEnabled
        {
            get { return okCancel.DetailsEnabled; }
            set { okCancel.DetailsEnabled = value; }
        }
    }
}
