/*
 * A WinForms control that edits an Output object: format check boxes in one group box, layout
 * options and two font selectors. Value's getter builds a new Output from the controls via
 * UniControls.Pop and reads OutputTypes from the checked format boxes. Its setter does the
 * reverse. Two handlers keep "PDF via XeTeX" tied to XeTeX.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Generic.Actuator;
using Documenter.Structure;

namespace Documenter.Actuator
{
    // ReSharper disable LocalizableElement
    // ReSharper disable ConvertPropertyToExpressionBody
    public class OutputTypesActuator : UserControl
    {
        #region Design Code

        private IContainer components;

        private CheckBox checkBox_HTML;

        private CheckBox checkBox_CHM;

        private CheckBox checkBox_TEX;

        private CheckBox checkBox_RTF;

        private CheckBox checkBox_TEX2PDF;

        private CheckBox checkBox_DYNAMIC;

        private GroupBox groupBox_OutputTypes;

        private GroupBox groupBox_OutputOptions;

        private CheckBox checkBox_ListOfTables;

        private CheckBox checkBox_ListOfFigures;

        private CheckBox checkBox_TableOfContents;

        private CheckBox checkBox_TitlePage;

        private CheckBox checkBox_EPUB;

        private Label label_DefaultFont;

        private lannevik.Actuator.FontSelector fontSelector_DefaultFont;

        private lannevik.Actuator.FontSelector fontSelector_FixedFont;

        private Label label_FixedFont;

        public OutputTypesActuator()
        {
            InitializeComponent();

            // The RTF box still belongs to the format group, so only user clicks are blocked.
            this.checkBox_RTF.Enabled = false;
        }

        public Output Value
        {
            get
            {
                var output = new Output();

                UniControls.Pop(output, this);

                // Assigned after Pop, so this value replaces whatever Pop put into OutputTypes.
                output.OutputTypes = CheckBoxes<OutputTypes>.GetAllChecked(this.groupBox_OutputTypes);

                return output;
            }

            set
            {
                UniControls.Push(value, this);

                // Runs after Push, so the format boxes end up matching value.OutputTypes.
                CheckBoxes<OutputTypes>.SetChecked(this.groupBox_OutputTypes, value.OutputTypes);
            }
        }

        private void checkBox_TEX2PDF_CheckedChanged(object sender, EventArgs e)
        {
            // Checking PDF forces XeTeX on: TEX false, PDF true gives TEX true. Unchecking PDF
            // leaves XeTeX unchanged.
            this.checkBox_TEX.Checked = this.checkBox_TEX.Checked || this.checkBox_TEX2PDF.Checked;
        }

        private void checkBox_TEX_Click(object sender, EventArgs e)
        {
            this.checkBox_TEX2PDF.Checked = this.checkBox_TEX.Checked && this.checkBox_TEX2PDF.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.checkBox_HTML = new System.Windows.Forms.CheckBox();
            this.checkBox_CHM = new System.Windows.Forms.CheckBox();
            this.checkBox_TEX = new System.Windows.Forms.CheckBox();
            this.checkBox_RTF = new System.Windows.Forms.CheckBox();
            this.checkBox_TEX2PDF = new System.Windows.Forms.CheckBox();
            this.checkBox_DYNAMIC = new System.Windows.Forms.CheckBox();
            this.groupBox_OutputTypes = new System.Windows.Forms.GroupBox();
            this.checkBox_EPUB = new System.Windows.Forms.CheckBox();
            this.groupBox_OutputOptions = new System.Windows.Forms.GroupBox();
            this.checkBox_TitlePage = new System.Windows.Forms.CheckBox();
            this.checkBox_TableOfContents = new System.Windows.Forms.CheckBox();
            this.checkBox_ListOfFigures = new System.Windows.Forms.CheckBox();
            this.checkBox_ListOfTables = new System.Windows.Forms.CheckBox();
            this.label_DefaultFont = new System.Windows.Forms.Label();
            this.fontSelector_DefaultFont = new lannevik.Actuator.FontSelector();
            this.fontSelector_FixedFont = new lannevik.Actuator.FontSelector();
            this.label_FixedFont = new System.Windows.Forms.Label();
            this.groupBox_OutputTypes.SuspendLayout();
            this.groupBox_OutputOptions.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox_HTML
            // 
            this.checkBox_HTML.AutoSize = true;
            this.checkBox_HTML.Location = new System.Drawing.Point(6, 19);
            this.checkBox_HTML.Name = "checkBox_HTML";
            this.checkBox_HTML.Size = new System.Drawing.Size(140, 17);
            this.checkBox_HTML.TabIndex = 1;
            this.checkBox_HTML.Text = "&HTML - statische Seiten";
            this.checkBox_HTML.UseVisualStyleBackColor = true;
            // 
            // checkBox_CHM
            // 
            this.checkBox_CHM.AutoSize = true;
            this.checkBox_CHM.Location = new System.Drawing.Point(6, 65);
            this.checkBox_CHM.Name = "checkBox_CHM";
            this.checkBox_CHM.Size = new System.Drawing.Size(127, 17);
            this.checkBox_CHM.TabIndex = 3;
            this.checkBox_CHM.Text = "&CHM - Windows Hilfe";
            this.checkBox_CHM.UseVisualStyleBackColor = true;
            // 
            // checkBox_TEX
            // 
            this.checkBox_TEX.AutoSize = true;
            this.checkBox_TEX.Location = new System.Drawing.Point(6, 93);
            this.checkBox_TEX.Name = "checkBox_TEX";
            this.checkBox_TEX.Size = new System.Drawing.Size(59, 17);
            this.checkBox_TEX.TabIndex = 4;
            this.checkBox_TEX.Text = "&XeTeX";
            this.checkBox_TEX.UseVisualStyleBackColor = true;
            this.checkBox_TEX.Click += new System.EventHandler(this.checkBox_TEX_Click);
            // 
            // checkBox_RTF
            // 
            this.checkBox_RTF.AutoSize = true;
            this.checkBox_RTF.Location = new System.Drawing.Point(6, 145);
            this.checkBox_RTF.Name = "checkBox_RTF";
            this.checkBox_RTF.Size = new System.Drawing.Size(69, 17);
            this.checkBox_RTF.TabIndex = 6;
            this.checkBox_RTF.Text = "&RichText";
            this.checkBox_RTF.UseVisualStyleBackColor = true;
            // 
            // checkBox_TEX2PDF
            // 
            this.checkBox_TEX2PDF.AutoSize = true;
            this.checkBox_TEX2PDF.Location = new System.Drawing.Point(6, 114);
            this.checkBox_TEX2PDF.Name = "checkBox_TEX2PDF";
            this.checkBox_TEX2PDF.Size = new System.Drawing.Size(100, 17);
            this.checkBox_TEX2PDF.TabIndex = 5;
            this.checkBox_TEX2PDF.Text = "&PDF via XeTeX";
            this.checkBox_TEX2PDF.UseVisualStyleBackColor = true;
            this.checkBox_TEX2PDF.CheckedChanged += new System.EventHandler(this.checkBox_TEX2PDF_CheckedChanged);
            // 
            // checkBox_DYNAMIC
            // 
            this.checkBox_DYNAMIC.AutoSize = true;
            this.checkBox_DYNAMIC.Location = new System.Drawing.Point(6, 42);
            this.checkBox_DYNAMIC.Name = "checkBox_DYNAMIC";
            this.checkBox_DYNAMIC.Size = new System.Drawing.Size(193, 17);
            this.checkBox_DYNAMIC.TabIndex = 2;
            this.checkBox_DYNAMIC.Text = "H&TML - für Dynamisches Einbinden";
            this.checkBox_DYNAMIC.UseVisualStyleBackColor = true;
            // 
            // groupBox_OutputTypes
            // 
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_EPUB);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_HTML);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_DYNAMIC);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_CHM);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_TEX2PDF);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_TEX);
            this.groupBox_OutputTypes.Controls.Add(this.checkBox_RTF);
            this.groupBox_OutputTypes.Location = new System.Drawing.Point(0, 0);
            this.groupBox_OutputTypes.Name = "groupBox_OutputTypes";
            this.groupBox_OutputTypes.Size = new System.Drawing.Size(215, 196);
            this.groupBox_OutputTypes.TabIndex = 0;
            this.groupBox_OutputTypes.TabStop = false;
            this.groupBox_OutputTypes.Text = "Ausgabeformate";
            // 
            // checkBox_EPUB
            // 
            this.checkBox_EPUB.AutoSize = true;
            this.checkBox_EPUB.Location = new System.Drawing.Point(6, 168);
            this.checkBox_EPUB.Name = "checkBox_EPUB";
            this.checkBox_EPUB.Size = new System.Drawing.Size(51, 17);
            this.checkBox_EPUB.TabIndex = 7;
            this.checkBox_EPUB.Text = "&Epub";
            this.checkBox_EPUB.UseVisualStyleBackColor = true;
            // 
            // groupBox_OutputOptions
            // 
            this.groupBox_OutputOptions.Controls.Add(this.checkBox_TitlePage);
            this.groupBox_OutputOptions.Controls.Add(this.checkBox_TableOfContents);
            this.groupBox_OutputOptions.Controls.Add(this.checkBox_ListOfFigures);
            this.groupBox_OutputOptions.Controls.Add(this.checkBox_ListOfTables);
            this.groupBox_OutputOptions.Location = new System.Drawing.Point(221, 3);
            this.groupBox_OutputOptions.Name = "groupBox_OutputOptions";
            this.groupBox_OutputOptions.Size = new System.Drawing.Size(218, 193);
            this.groupBox_OutputOptions.TabIndex = 1;
            this.groupBox_OutputOptions.TabStop = false;
            this.groupBox_OutputOptions.Text = "Ausgabe&optionen";
            // 
            // checkBox_TitlePage
            // 
            this.checkBox_TitlePage.AutoSize = true;
            this.checkBox_TitlePage.Location = new System.Drawing.Point(6, 25);
            this.checkBox_TitlePage.Name = "checkBox_TitlePage";
            this.checkBox_TitlePage.Size = new System.Drawing.Size(72, 17);
            this.checkBox_TitlePage.TabIndex = 0;
            this.checkBox_TitlePage.Text = "&Deckblatt";
            this.checkBox_TitlePage.UseVisualStyleBackColor = true;
            // 
            // checkBox_TableOfContents
            // 
            this.checkBox_TableOfContents.AutoSize = true;
            this.checkBox_TableOfContents.Location = new System.Drawing.Point(6, 48);
            this.checkBox_TableOfContents.Name = "checkBox_TableOfContents";
            this.checkBox_TableOfContents.Size = new System.Drawing.Size(115, 17);
            this.checkBox_TableOfContents.TabIndex = 1;
            this.checkBox_TableOfContents.Text = "Inhaltsverzeichniss";
            this.checkBox_TableOfContents.UseVisualStyleBackColor = true;
            // 
            // checkBox_ListOfFigures
            // 
            this.checkBox_ListOfFigures.AutoSize = true;
            this.checkBox_ListOfFigures.Location = new System.Drawing.Point(6, 94);
            this.checkBox_ListOfFigures.Name = "checkBox_ListOfFigures";
            this.checkBox_ListOfFigures.Size = new System.Drawing.Size(104, 17);
            this.checkBox_ListOfFigures.TabIndex = 3;
            this.checkBox_ListOfFigures.Text = "Liste der &Figuren";
            this.checkBox_ListOfFigures.UseVisualStyleBackColor = true;
            // 
            // checkBox_ListOfTables
            // 
            this.checkBox_ListOfTables.AutoSize = true;
            this.checkBox_ListOfTables.Location = new System.Drawing.Point(6, 71);
            this.checkBox_ListOfTables.Name = "checkBox_ListOfTables";
            this.checkBox_ListOfTables.Size = new System.Drawing.Size(110, 17);
            this.checkBox_ListOfTables.TabIndex = 2;
            this.checkBox_ListOfTables.Text = "Liste der &Tabellen";
            this.checkBox_ListOfTables.UseVisualStyleBackColor = true;
            // 
            // label_DefaultFont
            // 
            this.label_DefaultFont.AutoSize = true;
            this.label_DefaultFont.Location = new System.Drawing.Point(7, 209);
            this.label_DefaultFont.Name = "label_DefaultFont";
            this.label_DefaultFont.Size = new System.Drawing.Size(68, 13);
            this.label_DefaultFont.TabIndex = 2;
            this.label_DefaultFont.Text = "&Zeichensatz:";
            // 
            // fontSelector_DefaultFont
            // 
            this.fontSelector_DefaultFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fontSelector_DefaultFont.BackColor = System.Drawing.SystemColors.Window;
            this.fontSelector_DefaultFont.Location = new System.Drawing.Point(81, 209);
            this.fontSelector_DefaultFont.Name = "fontSelector_DefaultFont";
            this.fontSelector_DefaultFont.Size = new System.Drawing.Size(358, 17);
            this.fontSelector_DefaultFont.TabIndex = 3;
            this.fontSelector_DefaultFont.TextBoxReadOnly = true;
            this.fontSelector_DefaultFont.Value = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            // 
            // fontSelector_FixedFont
            // 
            this.fontSelector_FixedFont.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fontSelector_FixedFont.BackColor = System.Drawing.SystemColors.Window;
            this.fontSelector_FixedFont.Location = new System.Drawing.Point(81, 232);
            this.fontSelector_FixedFont.Name = "fontSelector_FixedFont";
            this.fontSelector_FixedFont.Size = new System.Drawing.Size(358, 17);
            this.fontSelector_FixedFont.TabIndex = 5;
            this.fontSelector_FixedFont.TextBoxReadOnly = true;
            this.fontSelector_FixedFont.Value = new System.Drawing.Font("Microsoft Sans Serif", 11F);
            // 
            // label_FixedFont
            // 
            this.label_FixedFont.AutoSize = true;
            this.label_FixedFont.Location = new System.Drawing.Point(7, 232);
            this.label_FixedFont.Name = "label_FixedFont";
            this.label_FixedFont.Size = new System.Drawing.Size(66, 13);
            this.label_FixedFont.TabIndex = 4;
            this.label_FixedFont.Text = "&Feste Breite:";
            // 
            // OutputTypesActuator
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.fontSelector_FixedFont);
            this.Controls.Add(this.label_FixedFont);
            this.Controls.Add(this.fontSelector_DefaultFont);
            this.Controls.Add(this.label_DefaultFont);
            this.Controls.Add(this.groupBox_OutputOptions);
            this.Controls.Add(this.groupBox_OutputTypes);
            this.Name = "OutputTypesActuator";
            this.Size = new System.Drawing.Size(439, 254);
            this.groupBox_OutputTypes.ResumeLayout(false);
            this.groupBox_OutputTypes.PerformLayout();
            this.groupBox_OutputOptions.ResumeLayout(false);
            this.groupBox_OutputOptions.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
