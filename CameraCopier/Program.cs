/*
 * Starts the Windows Forms application on an STA thread with visual styles and runs the Main form
 * until it closes.
 */
using System;
using System.Windows.Forms;

namespace CameraCopier
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        }
    }
}
