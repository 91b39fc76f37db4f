/*
 * Holds two rich-text helpers. AsRichText walks a tree of TextTreeItems and appends a numbered,
 * formatted heading plus each node's own rich text to merged. ConvertRtfFile starts an external
 * converter that turns an RTF file into another format.
 */
using System;
using System.Collections.Generic;

using Ionic.Zip;

using System.Windows.Forms;
using System.Drawing;

using Documenter.Structure;
using lannevik.Types;

using lannevik.IO;
using lannevik.Sys;


namespace Documenter
{
	partial class Export
	{
		public void AsRichText( )
		{
		}

		/// <summary>
		/// HeaderNumbers[k] is the running number at depth k: a node resets the counter for its
		/// children to 1, growing the list when needed, and the loop raises that counter after each
		/// child. A negative Level only walks the children. Second and later level-0 items get a
		/// form feed first, since HeaderNumbers[0] is then above 1.
		/// </summary>
		public void AsRichText( TextTreeItem Item, int Level, List<int> HeaderNumbers )
		{
			if ( Level == 0 && HeaderNumbers[ 0 ] > 1 )
				merged.AppendText( "\f" );

			if ( Level >= 0 )
			{
				source.Text = ExportFormat.HeaderNumbers( Level, HeaderNumbers ) + "\t" + Item.ItemData.Title + "\n";
				source.SelectAll();
				ExportFormat format = export_formats[ "h" + Level ];
				source.SelectionFont = format.Font;

        // Moving the caret to the end makes the SelectedRtf assignment append rather than replace.
        merged.Select( merged.TextLength, 0 );
				merged.SelectedRtf = source.Rtf;

				source.Rtf = ( Item.ItemData as ArticleNodeData ).RichText;
				if ( source.Text.Length != 0 )
				{
					source.AppendText( "\n" );
          merged.Select( merged.TextLength, 0 );
					merged.SelectedRtf = source.Rtf;
				}

        if ( Level + 2 > HeaderNumbers.Count )
          HeaderNumbers.Add( 1 );
        HeaderNumbers[ Level + 1 ] = 1;
			}

			foreach( TextTreeItem tItem in Item.SubItems )
			{
				AsRichText( tItem, Level + 1, HeaderNumbers );
				HeaderNumbers[ Level + 1 ]++;
			}
		}

		private void ConvertRtfFile( string PathFilename, string TargetFormat )
		{
			string command;


			string src = PathFilename;
			command = "";
			command += " c:\\batch\\unoconv";
			command += " -e FilterOptions=,,76 -f " + TargetFormat + " \"" + src + "\"";


			// The converter runs with the python.exe found below the install path read from the
			// swriter.exe App Paths key; without that key the method returns and nothing is
			// converted. Start failures are swallowed, and the call waits at most one minute.
			Microsoft.Win32.RegistryKey oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\App Paths\\swriter.exe" );
			if ( oKey == null )
				return;
			System.Diagnostics.Process myProcess;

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

				myProcess.WaitForExit( 60000 ); // timeout für 60 Sekunden
			}
			catch ( Exception ) {}
		}
	}
}
