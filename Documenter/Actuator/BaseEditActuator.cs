/*
 * Base panel for edit controls that moves focus through child controls by tab index. FirstControl,
 * NextControl and CurrentPosition each read the live Controls collection, so they reflect children
 * added by subclasses. CurrentPosition pairs the control that GetFocusedControl reports with its
 * caret position. Subclasses override ItemType, which reports Null here.
 */
using System.Drawing;
using System.Windows.Forms;
using Documenter.Structure;
using lannevik.Interface;

namespace Documenter.Actuator
{
    public class BaseEditActuator : UserControl
    {
        public virtual TextNodeTypes ItemType { get { return TextNodeTypes.Null; } }

        public Control FirstControl
        {
            get
            {
                // Any child with TabIndex 1 counts, even one that is not a ValueInterface; null if
                // none has it.
                foreach(Control OneControl in this.Controls)
                {
                    if(OneControl.TabIndex == 1)
                        return OneControl;
                }
                return null;
            }
        }
        public Control NextControl(Control CurrentControl)
        {
            foreach (Control OneControl in this.Controls)
            {
                // Takes the first match in collection order, not the nearest tab index: with
                // children in order 3, 2 and current 1, it returns 3.
                if (OneControl.TabIndex > CurrentControl.TabIndex && OneControl is ValueInterface)
                    return OneControl;
            }
            // Wraps around to the start when no later value control exists.
            return FirstControl;
        }

        public SearchPosition CurrentPosition
        {
            get
            {
                Control CurrentControl = lannevik.Dialog.Interaction.GetFocusedControl();
                if (CurrentControl == null)
                    return null;
                return new SearchPosition(lannevik.Actuator.RichTextBoxAdds.GetCaretPosition(CurrentControl), CurrentControl);
            }
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // BaseEditActuator
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "BaseEditActuator";
            this.Size = new System.Drawing.Size(153, 63);
            this.ResumeLayout(false);
        }

        public BaseEditActuator()
        {
        }
    }
}
