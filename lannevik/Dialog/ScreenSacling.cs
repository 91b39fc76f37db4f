using System;
using System.Windows.Forms;
using lannevik.Framework;

namespace lannevik.Dialog
{
    public static class ScreenSacling
    {
        /// <summary>
        /// Zero means not measured yet. After the first read the factor is kept for the whole
        /// process, so later display setting changes are not picked up.
        /// </summary>
        static double screen_scale_factor_x = 0;
               
        /// <summary>
        /// Windows Screen Scale Faktor X ( < 1 / 100% <= 1) 
        /// </summary>
        public static double ScreenScaleFactorX
        {
            get
            {
              
                if (screen_scale_factor_x != 0)
                    return screen_scale_factor_x;

                // 96 DPI is 100 % scaling, e.g. 144 DPI gives 1.5.
                screen_scale_factor_x = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero).DpiX / 96.0f;    
                return screen_scale_factor_x;
            }
        }

        /// <summary>
        /// Skaliert Pixel-Parameter abhängig
        /// der Winidows Einstellung für Bilschirm-Skallierung
        /// </summary>
        public static int ScaleByScreenX(this int Value)
        {
            // Fills the cache when this runs before the property has ever been read.
            if (screen_scale_factor_x == 0)
            {
                 screen_scale_factor_x = ScreenScaleFactorX;
            }

            // The cast truncates, e.g. 15 at 1.25 gives 18.75 and returns 18.
            return (int)(Value * screen_scale_factor_x);
        }

        static double screen_scale_factor_y = 0;
     
        /// <summary>
        ///  Windows Screen Scale Faktor Y ( < 1 / 100% <= 1) 
        /// </summary>
        public static double ScreenScaleFactorY
        {
            get
            {
                if (screen_scale_factor_y != 0)
                    return screen_scale_factor_y;

                screen_scale_factor_y = System.Drawing.Graphics.FromHwnd(System.IntPtr.Zero).DpiY / 96.0f;
                return screen_scale_factor_y;
            }
        }

        /// <summary>
        /// Skaliert Pixel-Parameter abhängig
        /// der Winidows Einstellung für Bilschirm-Skallierung
        /// </summary>
        public static int ScaleByScreenY(this int Value)
        {
            if (screen_scale_factor_y == 0)
            {
                screen_scale_factor_y = ScreenScaleFactorY;
            }

            return (int)(Value * screen_scale_factor_y);
        }

        /// <summary>
        /// Rückgabe der Bildschirm-Breite (x) 
        /// </summary>
        public static int Width
        {
            get
            {
                // Width and Height are the full bounds of the primary screen including the
                // taskbar. Top, Left, TopLeft and WidthHeight use the working area without it.
                return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            }
        }


        public static int Height
        {
            get
            {
                return System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            }
        }

        /// <summary>
        /// Rückgabe der Koordinaten des oberen linken Bildschirmpunkts
        /// </summary>

        public static System.Drawing.Size TopLeft
        {
            get
            {
                // Returns a Size, so Width carries the left edge and Height the top edge.
                return new System.Drawing.Size(System.Windows.Forms.SystemInformation.WorkingArea.Left,
                                               System.Windows.Forms.SystemInformation.WorkingArea.Top);
            }
        }
  
        public static int Top
        {
            get
            {
                return System.Windows.Forms.SystemInformation.WorkingArea.Top;
            }
        }


        public static int Left
        {
            get
            {
                return System.Windows.Forms.SystemInformation.WorkingArea.Left;
            }
        }

        public static void WidthHeight(out int Width, out int Height)
        {
            Height = System.Windows.Forms.SystemInformation.WorkingArea.Height;
            Width = System.Windows.Forms.SystemInformation.WorkingArea.Width;
            
        }

        /// <summary>
        /// Calculate the dpi resolution of this machine", which is adjusted by display scaling. Can be used for creating/converting vector objects to raster objects
        /// </summary>
        /// <returns>How much the original content has been multiplied by</returns>
        public static float GetWindowsScaling()
        {
            // Ratio of physical pixels to WPF device-independent units, e.g. 2560 / 2048 = 1.25.
            return (float)(Screen.PrimaryScreen.Bounds.Width / System.Windows.SystemParameters.PrimaryScreenWidth);
        }
    }
}
