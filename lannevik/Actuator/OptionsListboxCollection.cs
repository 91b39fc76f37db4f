/*
 * Defines the item tree behind OptionsListbox. Each OptionsListboxItem holds a name, display text,
 * an optional image, an optional control to show as its pane, an Enabled flag and its own
 * OptionsListboxItemCollection of children, so items nest to any depth.
 * OptionsListboxItemCollection is a typed wrapper over CollectionBase whose members forward to the
 * inner List. It records either the owning control or the parent item, depending on which
 * constructor made it. OptionsListbox reads the internal image and sub_items fields directly when
 * it builds nodes and switches panes.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Actuator
{
    /// <summary>
    /// Item for OptionsListbox.
    /// </summary>
    public class OptionsListboxItem
    {
        /// <summary>
        /// Enabled. Default true.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(typeof(Boolean), "true")]
        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Child items, created in the constructor, so this is not null for any item made through
        /// it.
        /// </summary>
        internal OptionsListboxItemCollection sub_items;
        string item_name;
        string item_text;
        internal Bitmap image;
        /// <summary>
        /// Shared by every item in the process, so generated names keep counting across all option
        /// lists: the first item made is optionsListBoxItem0 and the next is optionsListBoxItem1.
        /// </summary>
        static int name_counter;
        /// <summary>
        /// Pane shown when this item is selected. If it is null, selecting the item still hides the
        /// other panes but shows nothing new.
        /// </summary>
        Control control;

        /// <summary>
        /// Item for OptionsListbox.
        /// </summary>
        public OptionsListboxItem()
        {
            sub_items = new OptionsListboxItemCollection(this);
            Enabled = true;
            // Generated names differ from each other, but a Name assigned later may repeat one.
            // SelectedPanel and the translation keys both match on Name.
            Name = "optionsListBoxItem" + name_counter.ToString();
            name_counter++;
        }

        /// <summary>
        /// Sub Items in tree menu.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public OptionsListboxItemCollection Items
        {
            // Read-only. With Content serialization the designer adds children to this existing
            // collection instead of replacing it.
            get
            {
                return (sub_items);
            }
        }

        /// <summary>
        /// OptionsListboxItem ControlHandle.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public Control ControlHandle
        {
            get
            {
                return (control);
            }
            set
            {
                control = value;
            }
        }

        /// <summary>
        /// OptionsListboxItem Name.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public string Name
        {
            get
            {
                return (item_name);
            }
            set
            {
                // Used as the lookup key by SelectedPanel and as the second part of the
                // translation keys.
                item_name = value;
            }
        }

        /// <summary>
        /// OptionsListboxItem Text.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public string Text
        {
            get
            {
                return (item_text);
            }
            set
            {
                // Shown in the tree only when no translation is found.
                item_text = value;
            }
        }

        /// <summary>
        /// OptionsListboxItem Image.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(null)]
        public Bitmap Image
        {
            get
            {
                return (image);
            }
            set
            {
                // When nodes are built, the bitmap is converted with TransformBitmap.ToImage and
                // added to the tree's image list. A null value means the node has no image.
                image = value;
            }
        }
    }

    /// <summary>
    /// OptionsListboxItemCollection.
    /// </summary>
    public class OptionsListboxItemCollection : CollectionBase
    {
        private OptionsListbox owner;
        private OptionsListboxItem root_item;

        /// <summary>
        /// OptionsListboxItemCollection.
        /// </summary>
        public OptionsListboxItemCollection(Control Owner)
        {
            // The cast requires an OptionsListbox, and any other control type throws
            // InvalidCastException.
            owner = (OptionsListbox)Owner;
        }

        /// <summary>
        /// OptionsListboxItemCollection.
        /// </summary>
        public OptionsListboxItemCollection(OptionsListboxItem Owner)
        {
            // Used for child collections, where the owning item is kept instead of a control.
            root_item = Owner;
        }

        /// <summary>
        /// Get OptionsListboxItem
        /// </summary>
        public OptionsListboxItem this[int Index]
        {
            get
            {
                // An index outside 0 to Count minus 1 throws ArgumentOutOfRangeException from the
                // inner list.
                return ((OptionsListboxItem)List[Index]);
            }
        }

        /// <summary>
        /// Contains OptionsListboxItem
        /// </summary>
        public bool Contains(OptionsListboxItem item)
        {
            return (List.Contains(item));
        }

        /// <summary>
        /// Add OptionsListboxItem
        /// </summary>
        public int Add(OptionsListboxItem item)
        {
            // Returns the position the item was placed at, which equals the count before the add.
            // CollectionBase rejects a null item with ArgumentNullException.
            return (List.Add(item));
        }

        /// <summary>
        /// Remove OptionsListboxItem
        /// </summary>
        public void Remove(OptionsListboxItem item)
        {
            List.Remove(item);
        }

        /// <summary>
        /// Insert OptionsListboxItem
        /// </summary>
        public void Insert(int index, OptionsListboxItem item)
        {
            // An index equal to Count is accepted and appends the item.
            List.Insert(index, item);
        }

        /// <summary>
        /// IndexOf OptionsListboxItem
        /// </summary>
        public int IndexOf(OptionsListboxItem item)
        {
            // Returns -1 when the item is absent. Matching uses Equals, which this class does not
            // override, so it compares references.
            return (List.IndexOf(item));
        }
    }
}
