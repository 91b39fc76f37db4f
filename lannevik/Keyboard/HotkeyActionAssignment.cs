/*
 * Holds one hotkey binding: a key combination, a name, an action type, an action string and
 * parameters, filled either field by field or through the four-argument constructor.
 */
namespace lannevik.Keyboard
{
    public class HotkeyActionAssignment
    {
        public xKeys Keys;
        public string Name;
        public HotkeyActionType HotkeyActionType;
        public string Action;
        public string Parameters;

        public HotkeyActionAssignment()
        {
        }

        /// <summary>
        /// Parameters is not set here and stays null until assigned separately.
        /// </summary>
        public HotkeyActionAssignment(string Name, HotkeyActionType HotkeyActionType, xKeys KeyData, string Action)
        {
            this.Name = Name;
            this.HotkeyActionType = HotkeyActionType;
            this.Keys = KeyData;
            this.Action = Action;
        }
    }
}
