/*
 * Shows a top-most modal message box with a title, body text, an image and an optional link, and
 * sizes itself around the body text. The static ShowDialog creates the dialog, calls the
 * five-argument Init to fill the labels (translating them unless the prefix is null) and sets the
 * image before showing it. On Load the form is scaled by the configured font size. On Shown it
 * takes the owner's icon and a composed caption. Each resize of the body label recomputes the
 * client size.
 */
using System;
using System.Windows;
using System.Windows.Forms;
using System.Speech.Synthesis;

using lannevik.Actuator;
using lannevik.Types;
using lannevik.Framework;
using lannevik.Basic;
using lannevik.Media.Audio;

namespace lannevik.Dialog
{
    using Text = lannevik.Types.Text;
    public partial class InfoDialog : xForm
    {

        public InfoDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Indexed by the numeric value of ImageIds, so the entries must stay in the same order as
        /// that enum: Attention is 0, Warning 1 and Okay 2.
        /// </summary>
        static readonly System.Drawing.Image[] images =
        {
            Properties.Resources.attention,
            Properties.Resources.warning,
            Properties.Resources.big_tick,
        };

        public enum ImageIds { Attention, Warning, Okay }
        /// <summary>
        /// Write-only; the chosen image is drawn zoomed as the picture box background.
        /// </summary>
        public ImageIds ImageId
        {
            set
            {
                pictureBox.BackgroundImage = images[(int)value];
            }
        }

        /// <summary>
        /// A null prefix shows Titel and Text as given and ignores AdditionalText. An empty prefix
        /// uses Titel and Text directly as translation keys. Any other prefix is joined with a dot,
        /// so prefix "Import" and Titel "Error" look up "Import.Error". In both translated cases
        /// the body is the translated text, a line break, then AdditionalText. A null or empty Link
        /// clears the link label.
        /// </summary>
        public void Init(string TranslationPrefix, string Titel, string Text, Text AdditionalText, string Link)
        {
            if (TranslationPrefix == null)
            {
                label_Event.Text = Titel;
                label_Text.Text = Text;
            }
            else
            {
                if (TranslationPrefix.IsNotEmpty())
                {

                    label_Event.Text = Language.Translate[TranslationPrefix + "." + Titel];
                    label_Text.Text = (string)new Text(new object[] { Language.Translate[TranslationPrefix + "." + Text],
                                                                      "\r\n",
                                                                      AdditionalText });
                }
                else
                {
                    label_Event.Text = Language.Translate[Titel];
                    label_Text.Text = (string)new Text(new object[] { Language.Translate[Text],
                                                                      "\r\n",
                                                                      AdditionalText });
                }
            }

            if (Link.IsNotEmpty())
            {
                linkLabel_MoreInfo.Text = Link;
            }
            else
            {
                linkLabel_MoreInfo.Text = "";
            }
        }

        private void InfoDialog_Load(object sender, EventArgs e)
        {
            Scale(Setting.FontSize, true);
        }

        /// <summary>
        /// Sets both labels untranslated and leaves the link label and the image untouched, so the
        /// link keeps whatever text it already has.
        /// </summary>
        public void Init(string Titel, string Text)
        {
            label_Event.Text = Titel;
            label_Text.Text = Text;
        }

        /// <summary>
        /// NoTranslation travels as AdditionalText and is only appended when TranslationPrefix is
        /// not null. Without a Parent the dialog is shown with no owner, so InfoDialog_Shown keeps
        /// the form's own icon.
        /// </summary>
        public static DialogResult ShowDialog(System.Windows.Forms.Control Parent,
                                              string TranslationPrefix,
                                              string Titel,
                                              string Text,
                                              string NoTranslation = null,
                                              ImageIds ImageId = ImageIds.Attention,
                                              string Link = null
                                             )
        {
            InfoDialog dlg = new InfoDialog();

            dlg.TopLevel = true;
            dlg.Init(TranslationPrefix, Titel, Text, (Text)NoTranslation, Link);
            dlg.ImageId = ImageId;

            if (Parent != null)
            {
                return dlg.ShowDialog(Parent);
            }
            else
            {
                return dlg.ShowDialog();
            }
        }

        /// <summary>
        /// The caption joins the translated "InfoDialog.InfoDialog" text, the CreditsBase name and
        /// the value from LicenseCode.CreateHardwareHashInet in brackets.
        /// </summary>
        private void InfoDialog_Shown(object sender, EventArgs e)
        {
            TopLevel = true;
            var hardwareHash = LicenseCode.CreateHardwareHashInet();

            if (Owner != null)
                Icon = Owner.Icon;

            Text = Language.Translate["InfoDialog.InfoDialog"] + " - " + CreditsBase.Name
                                                                + " [" + hardwareHash + "]";
            Interaction.ForceForeground(this);
        }

        private void InfoDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            Framework.Persistence.FormAndControls.FormPosSave(this);
        }

        private void InfoDialog_Resize(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Makes the right margin equal to the left one and puts the button bar below the link.
        /// With the designer positions, a 300 pixel label at left 116 gives a width of 532, and
        /// link top 234 plus height 16, the 24 pixel button bar and 10 spare pixels give a height
        /// of 284.
        /// </summary>
        private void label_Text_Resize(object sender, EventArgs e)
        {
            int X = label_Text.Width + 2 * label_Text.Left;
            int Y = linkLabel_MoreInfo.Top + linkLabel_MoreInfo.Height + okCancel.Height + 10;

            ClientSize = new System.Drawing.Size(X, Y);
        }

        /// <summary>
        /// Hands the link text straight to Process.Start, so it must be something the shell can
        /// open, such as a URL or a file path.
        /// </summary>
        private void linkLabel_MoreInfo_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(linkLabel_MoreInfo.Text);
        }

    }
}
