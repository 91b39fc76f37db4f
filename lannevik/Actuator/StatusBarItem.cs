/*
 * Describes one status bar entry by name, width, text, integer value and the type it holds, and
 * keeps such entries in a typed collection tied to a StatusBar. The type is stored as a reflection
 * name so the designer can serialize it, and is resolved to a Type only when ItemType is read.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using lannevik.Interface;

namespace lannevik.Actuator
{
    public class StatusBarItem
    {
        private bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        private bool Runtime = LicenseManager.UsageMode == LicenseUsageMode.Runtime;

        private string item_name;
        private int width;

        private string item_type_reflection_name;
        private Type item_type_cache;

        /// <summary>
        /// Visible serialization makes the designer write these values into generated
        /// initialization code.
        /// </summary>
        [
        Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public string Name
        {
            get { return item_name; }
            set { item_name = value; }
        }

        [
        Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public int Width
        {
            get { return width; }
            set { width = value; }
        }

        [
        Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public string Text { get; set; }

        [
        Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public Int32 Value { get; set; }

        #region Type
        public Type ItemType
        {
            get
            {
                // Resolution happens on first read; Type.GetType returns null for an unknown name,
                // so that case is tried again on every read, and a null name throws
                // ArgumentNullException.
                if (item_type_cache == null)
                    item_type_cache = Type.GetType(item_type_reflection_name);
                return item_type_cache;
            }
        }
        #endregion

        [
        Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        ]
        public string ColumnTypeReflectionName
        {
            get
            {
                try
                {
                    return item_type_reflection_name;
                }
                catch (Exception)
                {
                    return null;
                }
            }
            set
            {
                try
                {
                    item_type_reflection_name = value;
                }
                catch (Exception)
                {
                }
            }
        }
    }

    /// <summary>
    /// StatusBarItemCollection.
    /// </summary>
    public class StatusBarItemCollection : CollectionBase
    {
        private StatusBar owner;

        internal StatusBarItemCollection(Control Owner)
        {
            // Passing any control other than a StatusBar throws InvalidCastException here.
            owner = (StatusBar)Owner;
        }

        public StatusBarItem this[int Index]
        {
            // Cast back from the untyped list; an index out of range throws
            // ArgumentOutOfRangeException.
            get { return (StatusBarItem)List[Index]; }
        }

        public bool Contains(StatusBarItem item)
        {
            return List.Contains(item);
        }

        public Int32 Add(StatusBarItem item)
        {
            // Returns the position at which the item was stored; duplicates are accepted, while
            // CollectionBase rejects null with ArgumentNullException.
            return List.Add(item);
        }

        public void Remove(StatusBarItem item)
        {
            List.Remove(item);
        }

        public void Insert(Int32 index, StatusBarItem item)
        {
            List.Insert(index, item);
        }

        public Int32 IndexOf(StatusBarItem item)
        {
            return List.IndexOf(item);
        }
    }
}
