using Microsoft.Win32;
using System.Windows.Forms;

namespace lannevik.Sys
{
    // Listeners of PowerDetection: suspend and resume, and a change of the power line.
    public delegate void SuspendmodeChangedDelegate(PowerModes Mode);
    public delegate void PowerlineChangedDelegate(PowerLineStatus Status);
}
