/*
 * Asks for a password, optionally with a second box for confirmation. EnableHandler enables OK
 * only when the input is valid: the two boxes must match when Reenter is on, otherwise the first
 * box must not be empty. It runs on every text change, on load and when Keycode is set. The window
 * position is restored when the form is shown and saved when it closes.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Database;
using lannevik.Generics;
using lannevik.Framework;
using lannevik.Keyboard;
using lannevik.Xml;

namespace lannevik.Dialog
  {
  public partial class PasswordDialog : xForm
    {
    public PasswordDialog()
      {
      InitializeComponent();
      }

    private void PasswordDialog_Load(object sender, EventArgs e)
      {
      EnableHandler();
      Language.Paint(this);
      this.ScalePrefix();
      }

    private void PasswordDialog_Shown(object sender, EventArgs e)
      {
     AsyncScaleRestorePosition();

      }
    /// <summary>
    /// Backing field for Reenter.
    /// </summary>
    bool reenter;

    private void PasswordDialog_FormClosing(object sender, FormClosingEventArgs e)
      {
      SavePosition();
      }

    new public string Keycode
      {
      get {
        return textBox_Pwd.Text;
        }
      // Writes both boxes, so a preset value already passes the match check.
      set {
        textBox_Pwd.Text = value;
        textBox_Reenter.Text = value;
        EnableHandler();
        }
      }

    [Category("_lannevik")]
    [DefaultValue(typeof(bool), "true")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Bindable(true)]
    public bool Reenter
      {
      get { return reenter; }
      // Turning confirmation on also forces masking; OK's state is only recomputed at the next
      // text change, load or Keycode set.
      set {
        reenter = value;
        label_Reenter.Visible = reenter;
        label_Reenter.Enabled = reenter;
        textBox_Reenter.Visible = reenter;
        textBox_Reenter.Enabled = reenter;
        if (reenter) VisiblePassword = false;
        }
      }

    [Category("_lannevik")]
    [DefaultValue(typeof(bool), "true")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [Browsable(true)]
    [Bindable(true)]
    public bool VisiblePassword
      {
      get {
        // Reads the mask from the confirmation box; '#' hides the text and '\0' shows it.
        return textBox_Reenter.PasswordChar != '#';
        }
      set {
        if (value)
          {
          textBox_Pwd.PasswordChar = '\0';
          textBox_Reenter.PasswordChar = '\0';
          }
        else
          {
          textBox_Pwd.PasswordChar = '#';
          textBox_Reenter.PasswordChar = '#';
          }
        }
      }

    private void textBox_Pwd_TextChanged(object sender, EventArgs e)
      {
      EnableHandler();
      }

    private void textBox_Reenter_TextChanged(object sender, EventArgs e)
      {
      EnableHandler();
      }

    private void EnableHandler()
      {
      // Example: both boxes empty are equal, so OK is enabled; "ab" against "a" leaves only
      // Cancel.
      if (Reenter)
        {
        if (textBox_Pwd.Text == textBox_Reenter.Text)
          okCancel.DetailsEnabled = OkClickStyles.OkCancel;
        else
          okCancel.DetailsEnabled = OkClickStyles.Cancel;
        }
      else
        {
        if (textBox_Pwd.Text.Length > 0)
          okCancel.DetailsEnabled = OkClickStyles.OkCancel;
        else okCancel.DetailsEnabled = OkClickStyles.Cancel;
        }
      }
    }
  }
