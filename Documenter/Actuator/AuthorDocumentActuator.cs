/*
 * A user control for editing a document header: author name, title, release date, language and an
 * output filename prefix. The Value property is the only way data moves in or out. Reading it
 * builds a fresh AuthorDocument and fills it from the child controls through UniControls.Pop.
 * Writing it copies the given object's public values into a fresh instance, which UniControls.Push
 * then writes into the controls.
 */
using System;
using System.Windows.Forms;

using lannevik.Framework;
using lannevik.Types;
using lannevik.Generic;
using lannevik.Generic.Actuator;
using lannevik.Generic.Structure;
using lannevik.Structure;

using lannevik.Actuator;
using lannevik.Actuator.Dialog;

using lannevik.Universal;

namespace Documenter.Actuator
{
    /// <summary>
    /// Dokumentkopf
    /// </summary>
    public class AuthorDocumentActuator : UserControl
    {
        /// <summary>
        /// Holds the object built by the most recent get or set of Value; each access replaces it,
        /// and nothing updates it afterwards.
        /// </summary>
        Documenter.Structure.AuthorDocument author_document;

        public AuthorDocumentActuator()
        {
            InitializeComponent();

            // When running in the forms designer the constructor stops after layout, so the combo
            // text box is filled with PrePostFix entries only at run time.
            if (Setting.Designtime)
                return;

            // Combo-Textbox Vorsetzling Ausgabedatei näher zu bestimmen
            comboTextBox_PrePostFixOutputFilename.Init<PrePostFix>("PrePostFix", 4, 4, 100);
        }

        /// <summary>
        /// Daten des Dokumentkopfes
        /// </summary>
        public Documenter.Structure.AuthorDocument Value { get
            {
                // Neues Objekt
                author_document = new Documenter.Structure.AuthorDocument();

                // Daten in das Objekt übertragen
                UniControls.Pop(author_document, this);

                // Objekt zurückliefern
                return author_document;
            }
            set
            {
                // Neues Objekt kopieren
                author_document = new Documenter.Structure.AuthorDocument();
                // The caller's object is not passed to Push directly; its public values are first
                // transferred into the new instance held in the field.
                Fields.CopyPublicValues(value, author_document);

                // Daten in das UI übertragen
                UniControls.Push(author_document, this);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }


        private void InitializeComponent()
        {
            lannevik.Types.Date date1 = new lannevik.Types.Date();
            lannevik.Structure.ScaledImage scaledImage1 = new lannevik.Structure.ScaledImage();
            this.label_Author = new System.Windows.Forms.Label();
            this.textBox_AuthorName = new System.Windows.Forms.TextBox();
            this.label_ReleaseDate = new System.Windows.Forms.Label();
            this.label_DocumentTitle = new System.Windows.Forms.Label();
            this.textBox_DocumentTitle = new System.Windows.Forms.TextBox();
            this.textBox_DocumentLanguage = new System.Windows.Forms.TextBox();
            this.label_DocumentLanguage = new System.Windows.Forms.Label();
            this.label_PrePostFixOutputFilename = new System.Windows.Forms.Label();
            this.datePicker_ReleaseDate = new lannevik.Actuator.DatePicker();
            this.imageResize_Watermark = new lannevik.Actuator.Dialog.ResizeablePicture();
            this.comboTextBox_PrePostFixOutputFilename = new lannevik.Actuator.ComboTextBox();
            this.SuspendLayout();
            // 
            // label_Author
            // 
            this.label_Author.AutoSize = true;
            this.label_Author.Location = new System.Drawing.Point(4, 4);
            this.label_Author.Name = "label_Author";
            this.label_Author.Size = new System.Drawing.Size(35, 13);
            this.label_Author.TabIndex = 0;
            this.label_Author.Text = "&Autor:";
            // 
            // textBox_AuthorName
            // 
            this.textBox_AuthorName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_AuthorName.Location = new System.Drawing.Point(63, 1);
            this.textBox_AuthorName.Name = "textBox_AuthorName";
            this.textBox_AuthorName.Size = new System.Drawing.Size(365, 20);
            this.textBox_AuthorName.TabIndex = 1;
            // 
            // label_ReleaseDate
            // 
            this.label_ReleaseDate.AutoSize = true;
            this.label_ReleaseDate.Location = new System.Drawing.Point(4, 92);
            this.label_ReleaseDate.Name = "label_ReleaseDate";
            this.label_ReleaseDate.Size = new System.Drawing.Size(41, 13);
            this.label_ReleaseDate.TabIndex = 4;
            this.label_ReleaseDate.Text = "Dat&um:";
            // 
            // label_DocumentTitle
            // 
            this.label_DocumentTitle.AutoSize = true;
            this.label_DocumentTitle.Location = new System.Drawing.Point(4, 69);
            this.label_DocumentTitle.Name = "label_DocumentTitle";
            this.label_DocumentTitle.Size = new System.Drawing.Size(30, 13);
            this.label_DocumentTitle.TabIndex = 2;
            this.label_DocumentTitle.Text = "&Titel:";
            // 
            // textBox_DocumentTitle
            // 
            this.textBox_DocumentTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox_DocumentTitle.Location = new System.Drawing.Point(63, 66);
            this.textBox_DocumentTitle.Name = "textBox_DocumentTitle";
            this.textBox_DocumentTitle.Size = new System.Drawing.Size(365, 20);
            this.textBox_DocumentTitle.TabIndex = 3;
            // 
            // textBox_DocumentLanguage
            // 
            this.textBox_DocumentLanguage.Location = new System.Drawing.Point(63, 116);
            this.textBox_DocumentLanguage.Name = "textBox_DocumentLanguage";
            this.textBox_DocumentLanguage.Size = new System.Drawing.Size(89, 20);
            this.textBox_DocumentLanguage.TabIndex = 7;
            this.textBox_DocumentLanguage.Text = "de";
            // 
            // label_DocumentLanguage
            // 
            this.label_DocumentLanguage.AutoSize = true;
            this.label_DocumentLanguage.Location = new System.Drawing.Point(4, 119);
            this.label_DocumentLanguage.Name = "label_DocumentLanguage";
            this.label_DocumentLanguage.Size = new System.Drawing.Size(50, 13);
            this.label_DocumentLanguage.TabIndex = 6;
            this.label_DocumentLanguage.Text = "&Sprache:";
            // 
            // label_PrePostFixOutputFilename
            // 
            this.label_PrePostFixOutputFilename.AutoSize = true;
            this.label_PrePostFixOutputFilename.Location = new System.Drawing.Point(190, 119);
            this.label_PrePostFixOutputFilename.Name = "label_PrePostFixOutputFilename";
            this.label_PrePostFixOutputFilename.Size = new System.Drawing.Size(33, 13);
            this.label_PrePostFixOutputFilename.TabIndex = 8;
            this.label_PrePostFixOutputFilename.Text = "Prefix";
            // 
            // datePicker_ReleaseDate
            // 
            this.datePicker_ReleaseDate.AcceptUpDownKeys = false;
            this.datePicker_ReleaseDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.datePicker_ReleaseDate.Location = new System.Drawing.Point(63, 90);
            this.datePicker_ReleaseDate.Name = "datePicker_ReleaseDate";
            this.datePicker_ReleaseDate.Position = 10;
            this.datePicker_ReleaseDate.Size = new System.Drawing.Size(89, 18);
            this.datePicker_ReleaseDate.TabIndex = 5;
            date1.Seconds = ((long)(3565987200L));
            this.datePicker_ReleaseDate.Value = date1;
            // 
            // imageResize_Watermark
            // 
            this.imageResize_Watermark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.imageResize_Watermark.Image = null;
            this.imageResize_Watermark.Location = new System.Drawing.Point(7, 138);
            this.imageResize_Watermark.Name = "imageResize_Watermark";
            this.imageResize_Watermark.Size = new System.Drawing.Size(418, 250);
            this.imageResize_Watermark.TabIndex = 13;
            scaledImage1.Image = null;
            this.imageResize_Watermark.Value = scaledImage1;
            // 
            // comboTextBox_PrePostFixOutputFilename
            // 
            this.comboTextBox_PrePostFixOutputFilename.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.comboTextBox_PrePostFixOutputFilename.EmptyAllowed = false;
            this.comboTextBox_PrePostFixOutputFilename.Index = -1;
            this.comboTextBox_PrePostFixOutputFilename.Location = new System.Drawing.Point(318, 116);
            this.comboTextBox_PrePostFixOutputFilename.Margin = new System.Windows.Forms.Padding(0);
            this.comboTextBox_PrePostFixOutputFilename.Name = "comboTextBox_PrePostFixOutputFilename";
            this.comboTextBox_PrePostFixOutputFilename.Size = new System.Drawing.Size(110, 21);
            this.comboTextBox_PrePostFixOutputFilename.TabIndex = 9;
            // 
            // AuthorDocumentActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboTextBox_PrePostFixOutputFilename);
            this.Controls.Add(this.label_PrePostFixOutputFilename);
            this.Controls.Add(this.textBox_DocumentLanguage);
            this.Controls.Add(this.label_DocumentLanguage);
            this.Controls.Add(this.textBox_DocumentTitle);
            this.Controls.Add(this.label_DocumentTitle);
            this.Controls.Add(this.datePicker_ReleaseDate);
            this.Controls.Add(this.label_ReleaseDate);
            this.Controls.Add(this.textBox_AuthorName);
            this.Controls.Add(this.label_Author);
            this.Name = "AuthorDocumentActuator";
            this.Size = new System.Drawing.Size(428, 388);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label_Author;
        private System.Windows.Forms.TextBox textBox_AuthorName;
        private System.Windows.Forms.Label label_ReleaseDate;
        private lannevik.Actuator.DatePicker datePicker_ReleaseDate;
        private System.Windows.Forms.Label label_DocumentTitle;
        private System.Windows.Forms.TextBox textBox_DocumentTitle;
        private lannevik.Actuator.Dialog.ResizeablePicture imageResize_Watermark;
        private System.Windows.Forms.TextBox textBox_DocumentLanguage;
        private System.Windows.Forms.Label label_DocumentLanguage;
        private System.Windows.Forms.Label label_PrePostFixOutputFilename;
        private lannevik.Actuator.ComboTextBox comboTextBox_PrePostFixOutputFilename;

        #endregion
    }
}
