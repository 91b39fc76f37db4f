using System;
using System.ComponentModel;

namespace lannevik.Actuator
{
	[Flags]
	public enum ControlGridLineStyles
	{
		None = 0,
		VerticalGridLines = 1,
		HorizontalGridLines = 2,
		FullGridLines = VerticalGridLines | HorizontalGridLines
	}

	[Flags]
	public enum ControlGridBorderStyles
	{
		None = 0,
		TopBorder = 1,
		BottomBorder = 2,
		LeftBorder = 4,
		RightBorder = 8,
		FullBorder = TopBorder | BottomBorder | LeftBorder | RightBorder
	}

	/// <summary>
	/// One column of a ControlGrid: every cell of it is a control of ItemType, an assembly
	/// qualified type name such as "System.Windows.Forms.TextBox, System.Windows.Forms".
	/// </summary>
	public class ControlGridColumnItem
	{
		public const int DefaultWidth = 100;

		public ControlGridColumnItem()
			: this(typeof(System.Windows.Forms.TextBox).AssemblyQualifiedName)
		{
		}

		public ControlGridColumnItem(string ItemType)
			: this(ItemType, DefaultWidth)
		{
		}

		public ControlGridColumnItem(string ItemType, int Width)
		{
			this.ItemType = ItemType;
			this.Width = Width;
			Enabled = true;
		}

		/// <summary>
		/// The field of a row object that AddRow and InsertRow put into the cells of this column.
		/// </summary>
		[Category("Design")]
		public string Name { get; set; }

		[Category("Design")]
		public string ItemType { get; set; }

		[Category("Design")]
		[DefaultValue(DefaultWidth)]
		public int Width { get; set; }

		[Category("Behavior")]
		[DefaultValue(true)]
		public bool Enabled { get; set; }

		[Category("Behavior")]
		[DefaultValue(false)]
		public bool ReadOnly { get; set; }

		/// <summary>
		/// Hooked to the ValueChanged event of every cell created for this column.
		/// </summary>
		[Browsable(false)]
		public EventHandler EventHandlerValueChanged { get; set; }
	}
}
