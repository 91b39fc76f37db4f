/*
 * Holds one FTP server reply as code, message and info text, and derives the reply class from the
 * first digit of the code alone.
 */
using lannevik.Types;
using System;
using FluentFTP;


namespace lannevik.IO.Ftp.Sys
{
	public struct FtpReply
	{
		// e.g. "226", first char gives the responses type, otherwise you need it
		public string Code;

		// e.g. "Process [#NEO_3750_2014-09-03-160235] finished.",
		public string Message;
		public string InfoMessages;

		/// <summary>
		/// Extrahiert die Art des Responses aus der Begrüßung
		/// </summary>
		public FtpResponseType Type
		{
			get
			{
				if (Code != null && Code.Length > 0)
				{
					// The first digit is cast straight to the enum, so "226" gives 2; an empty
					// code or a non-digit first character yields None.
					if (int.TryParse(Code[0].ToString(), out int t))
						return (FtpResponseType) t;
				}
				
				return FtpResponseType.None;
			}
		}

		/// <summary>
		/// Ist zum Server Stabile Kommunikation möglich?
		/// </summary>
		public bool Success
		{
			get
			{
				if (Code != null && Code.Length > 0)
				{
					// Only the digits 1 to 3 count as success, so "550" or a missing code returns
					// false.
					if (int.TryParse(Code[0].ToString(), out int t) && t >= 1 && t <= 3)
						return true;

				}
				return false;
			}
		}
		
		public override string ToString()
			=> Code + ":" + Message + "(" + InfoMessages + ")";
	}
}
