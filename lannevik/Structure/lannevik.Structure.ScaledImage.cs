/*
 * Stores an image as a hex string and converts it on every property access. Scale factors above
 * 100 are reset to 1 whenever the image is read or written.
 */
using lannevik.Transform;
using System;
using System.Drawing;

namespace lannevik.Structure
{

public class ScaledImage
{
    public string ImageData;

    public double ScaleWidth = 1;
    public double ScaleHeight = 1;
    public ScaledImage()
    {
    }

    public ScaledImage(Image Image)
    {
        this.Image = Image;
    }

    public Image Image
    {
        get
        {
            // If the conversion throws, the getter returns null.
            try
            {
                // The non-short-circuit | checks both factors, and if either exceeds 100, both are
                // reset.
                if (ScaleWidth > 100 | ScaleHeight > 100)
                {
                    ScaleWidth = 1;
                    ScaleHeight = 1;
                }
                return lannevik.Transform.TransformHex.HexToImage(ImageData);
            }
            catch (Exception)
            {
                return null;
            }
        }   
        set
        {
            // On a failed conversion the exception is swallowed, and ImageData keeps its previous
            // value.
            try
            {
                if (ScaleWidth > 100 | ScaleHeight > 100)
                {
                    ScaleWidth = 1;
                    ScaleHeight = 1;
                }
                ImageData = TransformImage.ImageToHex(value);
            }
            catch (Exception)
            {
            }
        }
        
    }
}

}
