/*
 * SmtpAccount edits an Smtp record: Init hands it with this control to UniControls.Push, and
 * Result fills a new Smtp through UniControls.Pop. The port accepts 2 to 5 digits and starts as
 * "25".
 */
using System.Windows.Forms;

using lannevik.Basic.Colors;
using lannevik.Generics.Actuator;
using lannevik.Structure.Mail;

namespace lannevik.Actuator
{
	public partial class SmtpAccount : UserControl
	{
		#region Constructor/Destructor
		
		public SmtpAccount()
		{
			InitializeComponent();

			this.textBox_Port.Init( 2, 5 );
			this.textBox_Port.Init( @"^[0-9]{2,5}$");
			this.textBox_Port.Text = "25";
		}

		#endregion
		
		public void Init( Smtp SmtpData )
		{
			// ***10
			UniControls.Push( SmtpData, this );
		}
		public Smtp Result()
		{
			Smtp SmtpData = new Smtp();
			
			UniControls.Pop( SmtpData, this );
			
			return SmtpData;
		}
	}
}
