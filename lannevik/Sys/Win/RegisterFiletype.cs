/*
 * Links a file extension to a program under HKEY_CLASSES_ROOT through the library's Registry
 * wrapper. The extension key names the reference and lists it under OpenWithProgIDs. The reference
 * key gets an icon and open and print command lines. RegisterAs runs both steps with the running
 * executable as icon and command target.
 */
using System;

using lannevik.IO;

using lannevik.StringExtensions;

namespace lannevik.Sys.Win
{
	public class RegisterFiletype
	{
		string filetype_extension;
		
		public RegisterFiletype(string FiletypeExtension)
		{
			// The extension is stored lowercased with a leading dot, so "TXT" becomes ".txt". A
			// null argument throws here.
			this.filetype_extension="."+FiletypeExtension.ToLower();
		}
		
		public void SetReference(string Reference)
		{
			Registry.CreateKey(RegistryBranches.HKEY_CLASSES_ROOT,filetype_extension);
			Registry.SetValue(RegistryBranches.HKEY_CLASSES_ROOT,filetype_extension,"@",Reference);
			
			Registry.CreateKey(RegistryBranches.HKEY_CLASSES_ROOT,filetype_extension+@"\OpenWithProgIDs");
			// The reference is written as a value name with empty data, not as a subkey.
			Registry.SetValue(RegistryBranches.HKEY_CLASSES_ROOT,filetype_extension+@"\OpenWithProgIDs",Reference, "");
		}
		
		public void CreateReference(string Reference,string IconPathFilename, int IconIndex, string ExePathFileName, string CmdOpen, string CmdPrint)
		{
			Types.Text CmdLine=new Types.Text();
				
			Registry.CreateKey(RegistryBranches.HKEY_CLASSES_ROOT,Reference+@"\DefaultIcon");
			Registry.SetValue(RegistryBranches.HKEY_CLASSES_ROOT, Reference+@"\DefaultIcon", "@", IconPathFilename+","+IconIndex.ToString());

			// The command line is the quoted exe path, then CmdOpen, then a quoted %1.
			CmdLine.Concat("","\"",ExePathFileName,"\" ",CmdOpen," \"%1\"");
			Registry.CreateKey(RegistryBranches.HKEY_CLASSES_ROOT, Reference+@"\shell\open\command");
			Registry.SetValue(RegistryBranches.HKEY_CLASSES_ROOT, Reference+@"\shell\open\command", "@", CmdLine.ToString());
			
			// The print verb is written only when CmdPrint is non-empty. Null counts as empty.
			if(CmdPrint.IsNotEmpty())
			{
				CmdLine.Clear();
				CmdLine.Concat("","\"",ExePathFileName,"\" ",CmdPrint," \"%1\"");
				
				Registry.CreateKey(RegistryBranches.HKEY_CLASSES_ROOT, Reference+@"\shell\print\command");
				Registry.SetValue(RegistryBranches.HKEY_CLASSES_ROOT, Reference+@"\shell\print\command", "@", CmdLine.ToString());
			}
			
			CmdLine.Dispose();
		}
		
		public static void RegisterAs(string Reference,string FilteTypeExtension)
		{
			var storageClass=new RegisterFiletype(FilteTypeExtension);
			
			storageClass.SetReference(Reference);
			
			// Icon index 0 and empty open arguments are used, and no print verb is written.
			storageClass.CreateReference(Reference,(string)SpecialPathes.ExePathFilenameAI,0,(string)SpecialPathes.ExePathFilenameAI,"","");
		}
	}
}
