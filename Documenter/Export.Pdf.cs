/*
 * Runs the office suite's Python with the unoconv script and a pdf target, finding python.exe
 * under the Path value of the swriter App Paths registry key, and returns quietly when that key is
 * absent.
 */
using System;

using Ionic.Zip;

using System.Windows.Forms;

using Documenter.Structure;
using lannevik.Types;

using lannevik.IO;
using lannevik.Sys;


namespace Documenter
{
  partial class Export
  {
		/// <summary>
		/// Launches a PDF conversion through the office suite's Python in the same way as
		/// ConvertRtfFile, waiting at most 60 seconds.
		/// </summary>
		public void AsPdf( )
		{
			string command;


			string src = "";
			command = "";
			command += " c:\\batch\\unoconv";
			command += " -f pdf \"" + src + "\"";


			Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\swriter.exe" );
			if ( oKey == null )
				return;
			System.Diagnostics.Process myProcess;

			// When the value is missing, the empty default leaves the relative path
			// program\python.exe.
			string python_path = (string) oKey.GetValue( "Path", "" );
			oKey.Close();
			python_path += "program\\python.exe";
			myProcess = new System.Diagnostics.Process(  );
			try
			{
				myProcess.StartInfo.FileName = python_path;
				myProcess.StartInfo.Arguments = command;
				myProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
				myProcess.Start(  );

				// Start failures are swallowed, and a converter still running after 60 seconds is
				// left running.
				myProcess.WaitForExit( 60000 ); // timeout für 60 Sekunden
			}
			catch ( Exception ) {}

			myProcess = new System.Diagnostics.Process(  );
			try
			{
				myProcess.StartInfo.Arguments = "";
				myProcess.Start(  );
			}
			catch ( Exception ) {}
		}
	}
}
