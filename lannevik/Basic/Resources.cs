/*
 * Loads a .NET resources file, looking first beside the executable and then in the shared
 * Resources folder, and holds one ResourceReader open for it. GetImage fetches a named entry's raw
 * bytes and deserializes them with a binder that admits only Bitmap and Metafile. Any failure in
 * that path yields null. GetIcon builds on GetImage by copying the image into a Bitmap and turning
 * it into an icon handle.
 */
using lannevik.IO;
using System;
using System.Resources;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Drawing;

namespace lannevik.Basic
{
    public class Resources
    {
        /// <summary>
        /// Ends up holding the path that was actually opened, either the executable copy or the
        /// shared copy.
        /// </summary>
        private string pathfilename;
        private ResourceReader reader;

        /***************************************************************************/
        private sealed class ImageBinder : SerializationBinder
        {
            /// <summary>
            /// Only these two type names map to a type; every other name throws, so the stream
            /// cannot produce anything else.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                if (typeName == "System.Drawing.Bitmap")
                {
                    return typeof(Bitmap);
                }
                if (typeName == "System.Drawing.Imaging.Metafile")
                {
                    return typeof(System.Drawing.Imaging.Metafile);
                }
                throw new SerializationException("Type not allowed: " + typeName);
            }
        }
        /***************************************************************************/
        public Resources(string resource_filename)
        {
            // The resource file is looked for beside the executable first. Only if it is missing
            // there is the Resources folder of the shared lannevik data folder used.
            pathfilename = SpecialPathes.ExePath;
            pathfilename = pathfilename + @"\" + resource_filename;
            if (lannevik.IO.File.FileExists(pathfilename))
            {
                reader = new ResourceReader(pathfilename);
                return;
            }
            // No separator is added before Resources here, unlike the executable path above, so
            // the shared data path must already end in one.
            pathfilename = SpecialPathes.CommonDataLannevikPath + @"Resources\" + resource_filename;
            // The ResourceReader constructor throws when this file cannot be opened, so a file
            // missing from both places makes construction fail.
            reader = new ResourceReader(pathfilename);
         }
        /***************************************************************************/
        public System.Drawing.Image GetImage(string name)
        {
            string type;
            Byte[] resourceData;
            System.Drawing.Image theImage = null;

             try
            {
                // The returned type name is not used; an unknown name throws and ends in the catch
                // below.
                reader.GetResourceData(name, out type, out resourceData);
                BinaryFormatter b = new BinaryFormatter();
                b.Binder = new ImageBinder();
                MemoryStream ms = new MemoryStream(resourceData);
                // A disallowed type, an unknown name or corrupt bytes all fall to the catch,
                // leaving theImage null.
                theImage = (System.Drawing.Image)b.Deserialize(ms);
            }
            catch (System.Exception ee)
            {
            }
            return theImage;
        }
        /***************************************************************************/
        public Icon GetIcon(string name)
        {
            return Icon.FromHandle(new Bitmap(GetImage(name)).GetHicon());
        }
    }
}
