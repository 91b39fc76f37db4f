/*
 * Reads the size of the form that holds a given control, its client area, side border and caption
 * height, and lets callers resize that form by setting the client width or height they want. The
 * sizes are read once when the object is built and again only when Calc is called, so the setters
 * work from the cached borders. Two static helpers also turn on a form's key preview and search a
 * control tree by part of a name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Dialog {
	public class FormInfo {
		private Form parent_form;
		private Control owner;

		private Graphics g;
		private StringFormat sf;
		private int inner_height;
		private int inner_width;
		private int title_height;
		private int border_width;

		/// <summary>
		/// Owner must already sit on a form, because the constructor reads that form's sizes
		/// through Calc straight away.
		/// </summary>
		public FormInfo(Control Owner) { 
			owner = Owner;
			parent_form = owner.FindForm();
			g = owner.CreateGraphics();
			sf = new StringFormat(System.Drawing.StringFormat.GenericTypographic);
			sf.Alignment = StringAlignment.Near;
			sf.LineAlignment = StringAlignment.Near;
			
			Calc();
		}

		public Form ParentForm {
			get {
				return parent_form;
			}

		}

        public void Calc() {
			// Marginal Size
			inner_height = parent_form.ClientRectangle.Height;
			inner_width = parent_form.ClientRectangle.Width;
			// Assumes equal left and right borders: a form 816 wide with an 800 client area gives
			// 8.
			border_width = (parent_form.Width - inner_width) / 2;
			// Distance from the window top to the client area, so it covers the caption and top
			// border: the form's height less its client height and the bottom border (under Mono
			// the client's screen position lags behind the form's moves).
			title_height = parent_form.Height - inner_height - border_width;
		}

		internal SizeF MeasureString(string Text) {
			// The 10000 is the layout width passed to MeasureString, the point past which text
			// wraps.
			return g.MeasureString(Text, owner.Font, 10000);
		}

		internal int BorderWidth {
			get {
				return border_width;
			}
		}
		internal int TitleHeight {
			get {
				return title_height;
			}
		}

		public int InnerHeight {
			get {
				return inner_height;
			}
			set {
				inner_height = value;
				// Rebuilds the outer height from the cached borders: client 400, border 8 and
				// title 31 give 439.
				parent_form.Height = inner_height + border_width + title_height;
			}
		}
        public int UsableHeight {
            get {
                var height= inner_height;
                if (parent_form.MainMenuStrip != null) {
                   height-=parent_form.MainMenuStrip.Height;
                }
                return height;
            }
            set
            {
                // The menu strip and every bar-like control are added back, so the value set is
                // what is left for content.
                var height = value;
                if (parent_form.MainMenuStrip != null) {
                    height += parent_form.MainMenuStrip.Height;
                }
                foreach (Control c in parent_form.Controls) {
                    if (c is lannevik.Actuator.OkCancel) {
                        height += c.Height;
                    } else if (c is ToolBar) {
                        height += c.Height;
                    } else if (c is ToolStrip && c != parent_form.MainMenuStrip) {
                        height += c.Height;
                    } else if (c is lannevik.Actuator.ToolStrap) {
                        height += c.Height;
                    } else if (c is StatusBar) {
                        height += c.Height;
                    } else if (c is lannevik.Actuator.StatusBar) {
                        height += c.Height;
                    }
                }
                InnerHeight = height;
            }
        }
        public int InnerWidth {
			get {
				return inner_width;
			}
			set {
				inner_width = value;
				// A border is added on each side: client 800 with border 8 gives 816.
				parent_form.Width = inner_width + border_width + border_width;
			}
		}

		internal float Scale {
			get {
				return g.PageScale;
			}
		}

		public static bool EnableKeyPreview(Control Ctrl) {
			var f = Ctrl.FindForm();
			if(f == null ) { return false; }
			f.KeyPreview = true;
			return true;
		}

		/// <summary>
		/// Searches depth first with a case-insensitive substring match on Name and returns the
		/// first match, or null if none is found or Ctrl is null.
		/// </summary>
		public static dynamic FindControl(dynamic Ctrl, string Contained) {
			if(Ctrl == null) { return null; }
			Contained = Contained.ToLower();
			foreach(var c in Ctrl.Controls) {
				var cc = (Control)c;
				if(cc.Name.ToLower().Contains(Contained)) {
					return cc;
				}
				var x = FindControl(cc, Contained);
				if(x != null) {
					return x;
				}
			}
			// The items of a StatusStrip are checked only after all of its child controls.
			if(Ctrl.GetType() == typeof(System.Windows.Forms.StatusStrip)) {
				var st = (System.Windows.Forms.StatusStrip)Ctrl;
				foreach(dynamic sc in st.Items) {
					if(sc.Name.ToLower().Contains(Contained)) {
						return sc;
					}
				}
			}
			return null;
		}
	}
}
