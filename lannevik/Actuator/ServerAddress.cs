namespace lannevik.Actuator
{
	/// <summary>
	/// Text box for a server's host name or IPv4 address; shown red while the text is none.
	/// </summary>
	public class ServerAddress : MatchTextBox
	{
		public ServerAddress()
		{
			Init(1, 253);
			Init(@"^[a-z0-9]([a-z0-9-]*[a-z0-9])?(\.[a-z0-9]([a-z0-9-]*[a-z0-9])?)*$");
		}
	}

	/// <summary>
	/// Text box for an e-mail address, or with SingleAddress false for several separated by ';'
	/// or ','; shown red while the text is none.
	/// </summary>
	public class EmailAddressActuator : MatchTextBox
	{
		const string address = @"[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+";
		bool single_address;

		public EmailAddressActuator()
		{
			Init(6, 1024);
			SingleAddress = true;
		}

		[System.ComponentModel.DefaultValue(true)]
		public bool SingleAddress
		{
			get { return single_address; }
			set
			{
				single_address = value;
				Init(value ? "^" + address + "$" : "^" + address + @"(\s*[;,]\s*" + address + ")*$");
			}
		}
	}
}
