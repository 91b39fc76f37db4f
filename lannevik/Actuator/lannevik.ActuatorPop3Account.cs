/*
 * Pop3Account edits a Pop3 record: Init hands the record and this control to UniControls.Push, and
 * Result fills a fresh Pop3 through UniControls.Pop. The port accepts only 2 to 5 digits.
 */
using System.Windows.Forms;

using lannevik.Basic.Colors;
using lannevik.Generics.Actuator;
using lannevik.Structure.Mail;

namespace lannevik.Actuator
{
	public partial class Pop3Account : UserControl
	{
		public Pop3Account()
		{
			InitializeComponent();
			
			this.textBox_Port.Init( 2, 5 );
			this.textBox_Port.Init( @"^[0-9]{2,5}$");
		}

		public void Init( Pop3 Pop3Data )
		{
			// ***10
			UniControls.Push( Pop3Data, this );
		}
		public Pop3 Result()
		{
			Pop3 Pop3Data = new Pop3();
			
			UniControls.Pop( Pop3Data, this );
			
			return Pop3Data;
		}
	}
}
