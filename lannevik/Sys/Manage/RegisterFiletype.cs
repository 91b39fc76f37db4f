/*
 * Registers a file type in the registry. RegisterAs writes one application entry under the
 * reference id, which points the icon and the open command at the executable, and then links each
 * extension to that id. Every key goes under SOFTWARE\Classes in the HKeyClassesRoot branch. A
 * registry failure is logged as a warning and does not reach the caller.
 */
using System;
using lannevik.IO;
using lannevik.Types;
using lannevik.Framework;
using lannevik.Sys.Log;
using static lannevik.Sys.Registry;

namespace lannevik.Sys.Manage
{
	public class RegisterFiletype
	{
   /// <summary>
   /// Gives an extension one leading dot and lower case, so "..Txt." trims to "Txt" and becomes
   /// ".txt", and a cleaned value passes through unchanged.
   /// </summary>
   private static string CleanExtension(String FiletypeExtension)
   {
        return "."+FiletypeExtension.Trim('.').ToLower();
   }

		private static void CreateExtensionsEntry(String Reference, String Extension)
		{
    RegistryBranches Branch = RegistryBranches.HKeyCurrentUser;
    Branch = RegistryBranches.HKeyClassesRoot;

    String RegBranchKey = @"SOFTWARE\Classes\";
    String Ext = CleanExtension(Extension);

    try
    {
      Registry.CreateKey(Branch,RegBranchKey+Ext);
      Registry.CreateKey(Branch,RegBranchKey+Ext + @"\OpenWithProgIDs");
      // The reference id becomes a value name with empty data under the OpenWithProgIDs key of the
      // extension.
      Registry.SetValue(Branch,RegBranchKey+Ext+ @"\OpenWithProgIDs",Reference,"");
						Logger.Write(MsgLogLevel.Normal,"RegisterAs","CreateExtensionsEntry: "+Ext+" on "+Reference);
      return;
    }
    catch (Exception) {
				Logger.Write(MsgLogLevel.Warning,"RegisterAs","CreateExtensionsEntry failed: "+Ext+" on "+Reference);}
  }

		public static void CreateApplicationsEntry(String Reference, String IconPathFilename, int IconIndex, String ExePathFileName, String CmdOpen, String CmdPrint)
		{
    RegistryBranches Branch = RegistryBranches.HKeyCurrentUser;
    Branch = RegistryBranches.HKeyClassesRoot;

    String RegBranchKey = @"SOFTWARE\Classes\" + Reference +@"\";
			lannevik.Types.Text CmdLine = new Types.Text();

    try
    {
      Registry.CreateKey(Branch, RegBranchKey);
      Registry.CreateKey(Branch, RegBranchKey + @"DefaultIcon");
      Registry.SetValue(Branch, RegBranchKey+@"\DefaultIcon","@", IconPathFilename+","+IconIndex.ToString());
						// The open command is the quoted executable path, then the CmdOpen
						// arguments, then the quoted "%1" placeholder that the shell replaces with
						// the path of the opened file.
						CmdLine.Concat("", "\"", ExePathFileName, "\" ", CmdOpen, " \"%1\"");
      Registry.CreateKey(Branch, RegBranchKey + @"shell\open\command");
      Registry.DeleteKey(Branch, RegBranchKey+@"shell\open\command","@");
						Registry.SetValue(Branch, RegBranchKey + @"shell\open\command","@", CmdLine.ToString());

						// The print verb is written only when CmdPrint is not empty. CmdLine is
						// cleared first so the open command text is not carried over.
						if (CmdPrint.IsNotEmpty())
						{
            CmdLine.Clear();
            CmdLine.Concat("", "\"", ExePathFileName, "\" ", CmdPrint, " \"%1\"");
            Registry.CreateKey(Branch, RegBranchKey + @"shell\print\command");
            Registry.SetValue(Branch, RegBranchKey + @"shell\print\command", "@", CmdLine.ToString());
						}
      Logger.Write(MsgLogLevel.Normal,"RegisterAs","CreateApplicationsEntry: "+Reference+" on "+ExePathFileName );
    }
			catch (Exception)
			{
			Logger.Write(MsgLogLevel.Warning,"RegisterAs","CreateApplicationsEntry failure: "+Reference+" on "+ExePathFileName );
			}
    CmdLine.Dispose();
  }

		public static void RegisterAs(String ReferenceId, params string[] FiletypeExtensions)
		{
				Logger.Write(MsgLogLevel.Normal,"RegisterAs","Register extension(s): "+ReferenceId);

    // The executable path from SpecialPathes serves both as the icon file, at index 0, and as the
    // launched program, with no open arguments and no print verb.
    CreateApplicationsEntry(ReferenceId, SpecialPathes.ExePathFilenameAI, 0, SpecialPathes.ExePathFilenameAI, "", "");

			foreach (String Ext in FiletypeExtensions)
    {     
      // An empty extension list still creates the application entry.
      CreateExtensionsEntry(ReferenceId, CleanExtension(Ext));
    }
  }
	}
}
