using System.Windows.Forms;

namespace Documenter.Actuator
{
    public partial class Common : UserControl
    {
        #region Constructors/Destructor

        /// <summary>
        /// Initializes a new instance of the <see cref="Common"/> class.
        /// </summary>
        public Common()
        {
            // InitializeComponent limits the font size to 8–16 in steps of 0.25, starting at 8.
            InitializeComponent();
        }

        #endregion

        #region Hooks

        #endregion

        #region Variables
        #endregion

        #region Methods
        #endregion
    }
}
