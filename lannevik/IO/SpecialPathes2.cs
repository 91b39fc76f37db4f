/*
 * Finds a support file by trying versioned and language-specific variants of its name, from most
 * to least specific, each resolved through SpecialPathes.AutoPath.
 */
using lannevik.Types;
using lannevik.Framework;

namespace lannevik.IO
{
    using Text = lannevik.Types.Text;
    public static class SpecialPathes2
    {
        /// <summary>
        /// Example: for help.txt with release version 3 and language en, the probes are
        /// help3.en.txt, help.en.txt, help3.txt and help.txt. The first existing path is returned;
        /// when none exists, an error is logged and null is returned.
        /// </summary>
        internal static string NeededFileExists(string Filename)
        {
            Text path_file;
            PathFile pfsi = new PathFile(Filename);
            path_file = new Text();
            Logger.Write(Sys.Log.MsgLogLevel.Detail, "NeededFileExists", "Requested file : " + Filename + ", Language: " + Language.LanguageId);
            path_file.Clear();

            path_file.AppendString(pfsi.Name, CreditsBase.MainReleaseVersion, ".", Language.LanguageId, ".", pfsi.Ext);
            path_file = SpecialPathes.AutoPath(path_file);
            if (File.FileExists(path_file))
                return path_file;

            path_file.Clear();
            path_file.AppendString(pfsi.Name, ".", Language.LanguageId, ".", pfsi.Ext);
            path_file = SpecialPathes.AutoPath(path_file);
            if (File.FileExists(path_file))
                return path_file;

            path_file.Clear();
            path_file.AppendString(pfsi.Name, CreditsBase.MainReleaseVersion, ".", pfsi.Ext);
            path_file = SpecialPathes.AutoPath(path_file);
            if (File.FileExists(path_file))
                return path_file;

            path_file.Clear();
            path_file.AppendString(pfsi.Name, ".", pfsi.Ext);
            path_file = SpecialPathes.AutoPath(path_file);
            if (File.FileExists(path_file))
                return path_file;

            Logger.Write(Sys.Log.MsgLogLevel.Error, "NeededFileExists", "Requested file not found: " + Filename + ", Language: " + Language.LanguageId);
            return null;
        }

    }
}
