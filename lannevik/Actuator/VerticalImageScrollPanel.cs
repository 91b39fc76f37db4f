/*
 * Shows a vertical scrolling list of image tiles and highlights one of them as the selection. Each
 * tile starts with no image. When it paints while the panel reports it visible, or when its Image
 * property is read, it raises RequiredImageGridItemEvent with its PathFilename and takes whatever
 * image a handler puts into the args. Storing an image runs FitImage, which puts a scaled copy
 * into an inner PictureBox. Selection from the panel drives each tile's Selected flag, while focus
 * separately toggles a 3D border.
 */
using lannevik.Basic.Colors;
using lannevik.Framework;
using lannevik.Interface;
using lannevik.Media;
using lannevik.Types;
using System;
using System.Windows.Forms;


namespace lannevik.Actuator
{
    /// <summary>
    /// Scrolling panel whose items are ImageScrollPanelItem tiles; adding and selection are handed
    /// on to VerticalScrollPanel.
    /// </summary>
    public class VerticalImageScrollPanel : VerticalScrollPanel
    {
        int images_with = 100;
        int images_height = 100;

        public VerticalImageScrollPanel()
        {
            var set = Setting.Designtime;
        }

        // Gets or sets the selected item.
        new public ImageScrollPanelItem SelectedItem
        {
            // Yields null when nothing is selected or when the base panel's selection is a control
            // of another type.
            get { return base.SelectedItem as ImageScrollPanelItem; }
            set { base.SelectedItem = value; }
        }

        // Adds the specified path filename.
        public ImageScrollPanelItem Add(string PathFilename)
        {
            // The item is created with this panel as parent even if the next Add skips it, so at
            // design time the caller gets an item that was never placed in the panel.
            ImageScrollPanelItem item = new ImageScrollPanelItem(this);
            item.PathFilename = PathFilename;
            Add(item);
            return item;
        }
        // Adds the specified item.
        public void Add(ImageScrollPanelItem Item)
        {
            // While Setting.Designtime is set no item is added, and a null item is ignored without
            // error.
            if(Setting.Designtime || Item is null) { return; }
            // Overwrites the parent given to the item's constructor, so an item built for another
            // panel now checks its visibility against this one.
            Item.ParentGrid = this;     
            base.Add(Item);
        }


        // Handles the SelectionChanged event.
        protected override void OnSelectionChanged(Control sender)
        {
            // Read before the base call, so the tile the base panel reports as selected at this
            // point loses its highlight before sender gets it.
            ImageScrollPanelItem current = SelectedItem;
            if(current != null) { current.Selected = false; }
            base.OnSelectionChanged(sender);  
            (sender as ImageScrollPanelItem).Selected = true;
        }

    }

    /// <summary>
    /// One tile: a padded UserControl with a PictureBox child that loads its image on demand and
    /// exposes it through ValueInterface as an Image-typed value.
    /// </summary>
    public class ImageScrollPanelItem : UserControl, ValueInterface
    {
        #region Fields
        internal VerticalImageScrollPanel ParentGrid;
        System.Drawing.Image image;
        public string PathFilename;
        PictureBox box;
        int eve;
        bool selected;
        #endregion

        // Notifies when an Image resources is requested.
        public event ImageRequired RequiredImageGridItemEvent;

        // Initializes a new instance of the class.
        public ImageScrollPanelItem(VerticalImageScrollPanel ImageGrid)
        {
            ParentGrid = ImageGrid;
            // With a 100x100 minimum and 5 pixels of padding on each side, the smallest area an
            // image is fitted into is 90x90.
            MinimumSize = new System.Drawing.Size(100, 100);
            Padding = new Padding(5);

            box = new PictureBox();
            box.Dock = DockStyle.None;
            Controls.Add(box);
            box.Click += Box_Click;
            GotFocus += ImageGridItem_GotFocus;
            LostFocus += ImageGridItem_LostFocus;
        }

        // Handles the GotFocus event.
        private void ImageGridItem_GotFocus(object sender, EventArgs e)
        {
            BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        }
        // Handles the LostFocus event.
        private void ImageGridItem_LostFocus(object sender, EventArgs e)
        {
            BorderStyle = System.Windows.Forms.BorderStyle.None;
        }

        #region Protected methods
        protected override void OnPaint(PaintEventArgs e)
        {
            // Handlers are asked only while no image is held and the panel says this tile is
            // visible, so off-screen tiles request nothing. If no handler supplies an image, the
            // request repeats on every later paint.
            if (image is null && ParentGrid.IsCurrentlyVisible(this))
            {
                ImageRequiredEventArgs args = new ImageRequiredEventArgs();
                args.PathFilename = PathFilename;
                RequiredImageGridItemEvent?.Invoke(this, args);
                if (args.Image != null)
                {
                    Value = args.Image;
                }
            }

            base.OnPaint(e);
        }

        // Occurs when the value changes.
        [System.ComponentModel.Category("_lannevik")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        public event EventHandler ValueChanged;
        public void OnValueChanged(EventArgs e)
        {
            // Raises nothing at design time or while eve is nonzero.
            if (lannevik.Framework.Setting.Designtime || eve != 0) { return; }
            ValueChanged?.Invoke(this, e);
        }
        #endregion

        // Gets or sets the value.
        public object Value
        {
            get
            {
                return image;
            }
            set
            {
                try   
                {
                    // A value that is not an Image stores null, and FitImage then returns without
                    // touching the PictureBox, so the picture shown before stays. Exceptions from
                    // fitting are swallowed, which leaves image set while the box may not be
                    // updated.
                    image = value as System.Drawing.Image;
                    FitImage(); 
                }
                catch (Exception) { }
            }
        }
        /// <summary>
        /// Follows the WinForms ShouldSerialize naming convention, so the designer never writes
        /// Value into generated code.
        /// </summary>
        private bool ShouldSerializeValue()
        {
            return false;
        }
        [System.ComponentModel.ReadOnly(true)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public Type ValueType
        {
            get
            {
                return typeof(System.Drawing.Image);
            }
        }


        // Gets or sets the Image references in the Value Property.
        [System.ComponentModel.Category("_lannevik")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.DefaultValue(null)]
        public System.Drawing.Image Image
        {
            get
            {
                // Unlike OnPaint, this requests the image whether or not the tile is visible, so
                // reading Image forces a load.
                if(image is null)
                {
                    ImageRequiredEventArgs args = new ImageRequiredEventArgs();
                    args.PathFilename = PathFilename;
                    RequiredImageGridItemEvent?.Invoke(this, args);
                    if (args.Image != null)
                    {
                        Value = args.Image;
                    }
                }

                return (System.Drawing.Image)Value; 
            }
            set
            {
                Value = value;
            }
        }

        // Handles the SizeChanged event.
        protected override void OnSizeChanged(EventArgs e)
        {
            // Refits on every size change so the scaled copy follows the tile size.
            if(image != null) { FitImage(); }
            base.OnSizeChanged(e);
        }
        // Fits the image in the control area.
        void FitImage()
        {   
            if (image == null) { return; }

            // Example: a 200x150 tile with 5 pixels of padding gives a 190x140 area, and the
            // PictureBox takes the size of the scaled result. Placement below receives the full
            // tile size rather than this padded area.
            int width = Width - Padding.Left - Padding.Right;
            int height = Height - Padding.Top - Padding.Bottom;
            var fitimage = Picture.ScaleImageToFit(image, width, height);
            
            box.Image = fitimage;
            box.Size = fitimage.Size;

            (box.Left, box.Top) = Picture.Placement(Width, Height, fitimage, Alignment.Default);
        }

        // Gets or sets if the control is selected.
        [System.ComponentModel.Category("_lannevik")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.DefaultValue(typeof(bool), "false")]
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                // Only the background color shows selection; the focus border is handled
                // separately by the GotFocus and LostFocus handlers.
                selected = value;
                if(selected)
                {
                    BackColor = ColorsConst.BackgroundActiveColor;
                }
                else
                {
                    BackColor = ColorsConst.BackgroundInactiveColor;
                }

            }
        }

        // Gets or sets if the control was changed.
        [System.ComponentModel.Category("_lannevik")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Always)]
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Bindable(true)]
        [System.ComponentModel.DefaultValue(typeof(bool), "false")]
        public bool Modified{ get; set; }

        // Notification method of a box click;
        private void Box_Click(object sender, EventArgs e)
        {
            // The PictureBox covers part of the tile and would take the click, so the click is
            // passed on as focus to the tile, which then shows its 3D border.
            Focus();
        }

    }

    /// <summary>
    /// Handlers read PathFilename from the args and set Image to supply a picture; leaving Image
    /// null leaves the tile empty.
    /// </summary>
    public delegate void ImageRequired(object sender, ImageRequiredEventArgs e);

    // Provides data for the add event handlers.
    public class ImageRequiredEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Set by the tile before it raises the event, while Image is set by the handler.
        /// </summary>
        public string PathFilename;
        public System.Drawing.Image Image;
        #endregion
    }
}
