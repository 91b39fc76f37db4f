/*
 * Hosts one child control of type TCtrl in the EventCleaningControl base and applies DefaultValue
 * to it when the control loads.
 */
using System;
using System.ComponentModel;

using lannevik.Generics;
using lannevik.Interface;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    public class EventCleaningControl<TCtrl, TValue> : EventCleaningControl where TCtrl : Control
    {
        protected TCtrl Control = null;        
        int eve = 0;

        public EventCleaningControl()
        {
            Control = Creator.Create<TCtrl>(false);
            // Adding the child to Controls triggers the base ControlAdded handler, which docks it
            // to fill and, at run time, forwards its key events.
            Controls.Add(Control);

            Load += new EventHandler(EventCleaningControl_Load);
        }

        private void EventCleaningControl_Load(object sender, EventArgs e)
        {
            (this as ValueInterface).Value = DefaultValue;
        }

        public object Value
        {
            get
            {
                throw new Exception("Muss mit 'new' überladen werden!");
            }
            set
            {
                throw new Exception("Muss mit 'new' überladen werden!");
            }
        }
        public Type ValueType
        {
            get
            {
                return typeof(TValue);
            }
        }
        public TValue DefaultValue { get; set; }
    }
}
