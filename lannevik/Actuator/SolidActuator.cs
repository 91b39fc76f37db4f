using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// The base of the container controls: a user control with a border style.
    /// </summary>
    public class SolidActuator : UserControl
    {
    }
}
