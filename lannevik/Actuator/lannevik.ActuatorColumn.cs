/*
 * DynamicListColumnItem holds the settings for one list column: name, header text, width, image,
 * alignment, visibility, enabled state and language options. It also turns two string settings
 * into live objects. ItemType resolves ColumnTypeReflectionName through Type.GetType, and
 * EventHandlerValueChanged binds a method, found by name on event_handler_instance, as an
 * EventHandler. Both results are cached on first success. event_handler_instance must be assigned
 * before EventHandlerValueChanged is read at run time, or the lookup fails and null is returned.
 * The sort comparison is not looked up by name; it is assigned directly through EventHandlerSort
 * or the internal field.
 */
using System;
using System.ComponentModel;

using System.Windows.Forms;
using System.Drawing;

using Ookii.Dialogs;

using lannevik.Types;

namespace lannevik.Actuator
{
	   #region CLASS DynamicListColumnItem

	   public class DynamicListColumnItem
	   {
		      #region instance variables

		      // ***01
		      private bool use_language;
		      private string language_prefix;
		      
		      private string item_name;
		      private string item_text;
		      
		      /// <summary>
		      /// Width is kept as a string and is stored unchanged, without parsing.
		      /// </summary>
		      private string width;
		      private Bitmap image;

		      // attribute: sort order, ascending=true, descending=false
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      protected bool SortOrderAscending = true;
	         
		      
		      // ***50: event
		      private string item_type_reflection_name;
		      /// <summary>
		      /// Filled on the first ItemType read that finds a type and never cleared, so a later
		      /// change to ColumnTypeReflectionName does not change ItemType.
		      /// </summary>
		      private Type item_type_cache;
		      
		      /// <summary>
		      /// Both flags are computed once per instance from LicenseManager.UsageMode and are
		      /// always opposites of each other.
		      /// </summary>
		      private bool Designtime = ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) ? true : false;
		      private bool Runtime = ( LicenseManager.UsageMode == LicenseUsageMode.Designtime ) ? false : true;

		      // ***60: event
		      // <![CDATA[ see class DynamicListControl: Columns.AddValue() ]]>

		      // 1. name of called instance
		      // = AccountListBox, EmailListBox, ...
		      internal Control event_handler_instance;
		      // 2. name of called method
		      // = ValueChanged
		      private string event_handler_value_changed_name;


		      // 3. delegate event
		      // = event_handler_value_changed;
		      // = return event handler
		      private EventHandler event_handler_value_changed;
		      
		      // ***70: event SortOrder
		      private string event_handler_sort_name;
		      /// <summary>
		      /// Set directly by internal code or through EventHandlerSort; EventHandlerSortName is
		      /// not used to fill it.
		      /// </summary>
		      internal Comparison<object> event_handler_sort;


		      // <![CDATA[ see class DynamicListControl ~ Rows->CellValue ]]>
		      #endregion

		      #region CONSTRUCTOR

		      public DynamicListColumnItem()
		      {
			         // Auto-properties start as false, so the constructor sets them to true to
			         // match their DefaultValue attributes; otherwise the designer would see a
			         // changed value and serialize it.
			         this.Visible = true;
			         this.Enabled = true;
		      }

		      #endregion

		      #region Event Control
		      // ***50 Reflection-value
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string ColumnTypeReflectionName
		      {
			         get { try { return this.item_type_reflection_name; } catch( Exception ) { return null; } }
			         set { try { this.item_type_reflection_name = value; } catch( Exception ) { } }
		      }
		      public Type ItemType
		      {
			         get
			         {
				            // A name that resolves to nothing leaves the cache null, so the lookup
				            // is retried on every read. A null name makes Type.GetType throw
				            // rather than return null. Outside the calling assembly and mscorlib,
				            // the name must be assembly-qualified.
				            if ( this.item_type_cache == null ) this.item_type_cache = Type.GetType( this.item_type_reflection_name );
				            return this.item_type_cache;
			         }
		      }
		      
		      // ***60 delegate-event-value changed
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string EventHandlerValueChangedName
		      {
			         get { try { return this.event_handler_value_changed_name; } catch( Exception ) { return null; } }
			         set { try { this.event_handler_value_changed_name = value; } catch( Exception ) { } }
		      }
		      public EventHandler EventHandlerValueChanged
		      {
			         get
			         {
				            // In the designer no reflection is done on the host control, so the
				            // property always reads null there.
				            if ( Designtime ) return null;
				            if ( event_handler_value_changed_name.IsEmpty() ) return null;
				      
				            if ( this.event_handler_value_changed == null )
				            {
					               try
					               {
						                  // GetMethod finds only a public method with this exact
						                  // name. If there is no match, CreateDelegate gets null
						                  // and throws. It also throws when the signature does not
						                  // fit (object, EventArgs). A null event_handler_instance
						                  // throws here too. All of these are caught and yield
						                  // null without caching, so the next read tries again.
						                  System.Reflection.MethodInfo m = this.event_handler_instance.GetType().GetMethod( this.event_handler_value_changed_name );
						                  this.event_handler_value_changed = (EventHandler)Delegate.CreateDelegate( typeof(EventHandler), this.event_handler_instance, m );
						               }
						               catch( Exception )
						               {
							                  return null;
							               }
					            }
					            // The bound delegate is reused even if
					            // EventHandlerValueChangedName is changed afterwards.
					            return this.event_handler_value_changed;
				         }
		      }


		      // 70 delegate-event-sort order
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string EventHandlerSortName
		      {
			         get { try { return this.event_handler_sort_name; } catch( Exception ) { return null; } }
			         set { try { this.event_handler_sort_name = value; } catch( Exception ) { } }
		      }
		      public Comparison<object> EventHandlerSort
		      {
			         get
			         {
				            return this.event_handler_sort;
				         }
			         set
			         {
				            this.event_handler_sort = value;
				         }
		      }
		      #endregion

		      #region Properties Control
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string Name
		      {
			         get
			         {
				            return item_name;
				         }
			         set
			         {
				            item_name = value;
				         }
		      }
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string Width
		      {
			         get
			         {
				            return width;
				         }
			         set
			         {
				            width = value;
				         }
		      }
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      [DefaultValue(typeof(bool), "true")]
		      public bool Visible
		      {
			         get;
			         set;
		      }

		      // ***01
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      [DefaultValue(typeof(bool), "false")]
		      public bool UseLanguage
		      {
			         get { return this.use_language; }
			         set { this.use_language = value; }
		      }
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      [DefaultValue(typeof(string), "")]
		      public string LanguagePrefix
		      {
			         get { return this.language_prefix; }
			         set { this.language_prefix = value; }
		      }
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public DataGridViewContentAlignment TextAlignment
		      {
			         // With no initializer this starts at the enum's zero value,
			         // DataGridViewContentAlignment.NotSet.
			         get;
			         set;
		      }
		      [Category("Design")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      [DefaultValue(typeof(bool), "true")]
		      public bool Enabled
		      {
			         get;
			         set;
		      }
		      #endregion
		      #region Control Appearance
		      [Category("Appearance")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public string Text
		      {
			         get
			         {
				            // ***01
				            return this.item_text;
				         }
			         set
			         {
				            // ***01
				            this.item_text = value;
				         }
		      }
		      [Category("Appearance")]
		      [DesignerSerializationVisibility( DesignerSerializationVisibility.Visible )]
		      public Bitmap Image
		      {
			         get
			         {
				            return image;
				         }
			         set
			         {
				            image = value;
				         }
		      }
		      #endregion

	   }

	   #endregion

}
