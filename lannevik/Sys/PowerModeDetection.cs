/*
 * Relays Windows power-mode notifications from SystemEvents to subscribers kept in two static
 * lists. Nothing reaches subscribers until InstallHandler has attached
 * SystemEvents_PowerModeChanged. That handler sends suspend and resume to the suspend list, and
 * sends status changes, with the current power line status, to the power-line list.
 */
using Microsoft.Win32;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lannevik.Sys
{
    public static class PowerDetection
    {

        //--SUSPEND MODE CHANGE
        private static List<SuspendmodeChangedDelegate> suspend_mode_change_list = new List<SuspendmodeChangedDelegate>();
        /// <summary>
        /// The custom accessors store subscribers in a list so they can be called in subscription
        /// order, or in reverse on resume; the same delegate added twice is stored twice, and each
        /// remove drops one copy.
        /// </summary>
        public static event SuspendmodeChangedDelegate SuspendModeChange
        {
            add { suspend_mode_change_list.Add(value); }
            remove { suspend_mode_change_list.Remove(value); }
        }


        //--POWER LINE CHANGE
        private static List<PowerlineChangedDelegate> power_line_change_list = new List<PowerlineChangedDelegate>();
        public static event PowerlineChangedDelegate PowerLineChange
        {
            add { power_line_change_list.Add(value); }
            remove { power_line_change_list.Remove(value); }
        }


        private static PowerModeChangedEventHandler power_mode_changed_event_handler;

        /// <summary>
        /// Each call adds a subscription; RemoveHandler detaches only the latest one.
        /// </summary>
        public static void InstallHandler()
        {
            power_mode_changed_event_handler = new PowerModeChangedEventHandler
                                                         (SystemEvents_PowerModeChanged);
            SystemEvents.PowerModeChanged += power_mode_changed_event_handler;
        }

        public static void RemoveHandler()
        {
            SystemEvents.PowerModeChanged -= power_mode_changed_event_handler;
        }


        private static void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                case PowerModes.Suspend:
                    foreach (var elem in suspend_mode_change_list)
                        elem(e.Mode);
                    break;

                case PowerModes.Resume:
                    // Walks backwards, so the last subscriber told of suspend is the first told of
                    // resume.
                    for (int indx = suspend_mode_change_list.Count - 1; indx >= 0; indx--)
                        suspend_mode_change_list[indx](e.Mode);
                    break;

                case PowerModes.StatusChange:
                    // Read once per notification, so every listener gets the same status.
                    var power_line_status = SystemInformation.PowerStatus.PowerLineStatus;
                    foreach (var elem in power_line_change_list)
                        elem(power_line_status);
                    break;
            }
        }
    }
}
