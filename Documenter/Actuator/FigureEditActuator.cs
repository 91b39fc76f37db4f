/*
 * Figure editor panel where the user edits a figure's title, topic id and image, with the image
 * pasted from the clipboard. Title and topic id edits go straight into the tree item selected in
 * the main form, while Value builds or loads a whole FigureNodeData.
 */
using System;
using System.Windows.Forms;

namespace Documenter.Actuator
{
    public partial class FigureEditActuator : EditActuator
    {

        #region Constructors/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FigureEditActuator"/> class.
        /// </summary>
        public FigureEditActuator()
        {
            InitializeComponent();
        }
        #endregion

        #region Hooks
        /// <summary>
        /// Shared by textBox_Title ValueChanged/TextChanged and textBox_TopicId TextChanged; copies
        /// both fields into the selected node and refreshes its tree label.
        /// </summary>
        private void TextBox_Titel_ValueChanged(object sender, EventArgs e)
        {
            if (Documenter.Structure.Vars.active_event)
                return;

            var item = Structure.Vars.main_form.Tree.SelectedTreeItem<Documenter.Structure.TextTreeItem>();
            if (item == null)
                return;
            // The shared flag stays raised during the update so any handler checking it returns
            // early instead of re-entering.
            Documenter.Structure.Vars.active_event = true;
            var node = item.HookTag;
            node.ItemData.Title   = textBox_Title.Text;
            node.ItemData.TopicId = textBox_TopicId.Text;
            item.Text             = node.ToString();
            Documenter.Structure.Vars.main_form.Tree.UpdateSelectedItem(item);
            Documenter.Structure.Vars.active_event = false;
        }
        private void IconButton_Click(object sender, EventArgs e)
        {
            // Nothing changes when the clipboard holds no image.
            if (!Clipboard.ContainsImage())
                return;
            imageResize.Image = Clipboard.GetImage();
            
        }

        #endregion
        #region Variables
        #endregion

        #region Methods
        public override Documenter.Structure.TextNodeTypes ItemType
        {
            get
            {
                return Documenter.Structure.TextNodeTypes.Figure;
            }
        }
        public Documenter.Structure.FigureNodeData Value
        {
            get
            {
                // Each get returns a new object built from the current control state.
                Documenter.Structure.FigureNodeData result = new Documenter.Structure.FigureNodeData();
                result.Title = textBox_Title.Text;
                result.ScaledImage = imageResize.Value;
                result.TopicId = textBox_TopicId.Text;

                lannevik.Generic.Actuator.UniControls.Pop(this, result);

                return result;
            }
            set
            {
                // Only the image is assigned directly here; the other fields go through Push.
                imageResize.Value = value.ScaledImage;
                lannevik.Generic.Actuator.UniControls.Push(this, value);
            }
        }
        #endregion
    }
}
