using lannevik.Framework;
using lannevik.IO;
using lannevik.Sys.Log;
using lannevik.Types;

namespace CameraCopier.Structure
{
    /// <summary>
    /// Persisted user options: the last source and target folders, with their defaults, built on
    /// ApplicationOptions with the Firm version number.
    /// </summary>
    public class Options : ApplicationOptions
    {
        public string SourcePath = "\\\\";
        public string TargetPath = SpecialPathes.PicturePath + @"CameraCopier\";

        public Options():base(Firm.APP_VERSION){}
    }
}
