using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	/// <summary>
	/// Page of the licence dialog for the free use; LicenseDialog2 shows one page per licence kind.
	/// </summary>
	public class FreewareActuator : UserControl
	{
		protected Label label_Info = new Label();

		public FreewareActuator()
		{
			label_Info.Name = "label_Info";
			label_Info.Dock = DockStyle.Fill;
			label_Info.Text = "Kostenlose Nutzung ohne Registrierung.";
			Controls.Add(label_Info);
			Name = "FreewareActuator";
		}
	}

	/// <summary>
	/// Page of the licence dialog for the trial: the program runs for its test days.
	/// </summary>
	public class TrialActuator : FreewareActuator
	{
		public TrialActuator()
		{
			label_Info.Text = "Testversion: alle Funktionen für die Dauer der Testzeit.";
			Name = "TrialActuator";
		}
	}

	/// <summary>
	/// Page of the licence dialog for the registration: textBoxCode takes the licence code.
	/// </summary>
	public class RegisterdActuator : FreewareActuator
	{
		public TextBox textBoxCode = new TextBox();

		public RegisterdActuator()
		{
			label_Info.Text = "&Lizenzcode:";
			label_Info.Dock = DockStyle.Top;
			label_Info.Height = 20;
			textBoxCode.Name = "textBoxCode";
			textBoxCode.Dock = DockStyle.Top;
			textBoxCode.Font = new Font(FontFamily.GenericMonospace, 10f);
			Controls.Add(textBoxCode);
			textBoxCode.BringToFront();
			Name = "RegisterdActuator";
		}
	}
}
