/*
 * Edits a TexSettings through this user control's child controls. The Value getter builds a new
 * TexSettings and fills it from the controls with UniControls.Pop. The setter copies a given
 * instance into the controls with UniControls.Push.
 */
using lannevik.Generic;

namespace Documenter.Actuator {
    using Documenter.Structure;
    using System.Windows.Forms;

    public partial class TexSettingsActuator : UserControl {
        public TexSettingsActuator() {
            InitializeComponent();
        }

        public TexSettings Value {
            get {
                TexSettings Settings = new TexSettings();

                lannevik.Generic.Actuator.UniControls.Pop(Settings, this);

                return Settings;
            }
            set {
                // A null value leaves the controls as they are instead of clearing them.
                if (value == null) {
                    return;
                }

                lannevik.Generic.Actuator.UniControls.Push(value, this);
            }
        }
    }
}
