/*
 * A UserControl base that adds keyboard handling through its parent xForm, its own dock and anchor
 * layout on resize, counted layout suspension, and helpers for text with an ampersand-marked
 * hotkey. At runtime, the first load or paint with an xForm parent subscribes to that form's
 * CmdKeyPressed. That event routes the hotkey, Return, Up and Down to virtual hooks that derived
 * classes override. Enter, Leave, MouseEnter, MouseLeave, SizeChanged and VisibleChanged are
 * redeclared with new, and the overrides raise only these events without calling the base
 * implementations.
 */
using System;
using System.Collections.Generic;
using lannevik.Interface;
using lannevik.Keyboard;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Generics;
using lannevik.Framework;
using System.Drawing;
using lannevik.Types;
using lannevik.Sys;

namespace lannevik.Actuator
{
	public class xUserControl : UserControl, LanguageInterface
	{
		public new event EventHandler Enter;
		protected override void OnEnter(EventArgs e)
		{
			Enter?.Invoke(this, e); 
		}

		public new event EventHandler Leave;
		protected override void OnLeave(EventArgs e)
		{
			Leave?.Invoke(this, e);
		}

		public new event EventHandler MouseEnter;
		protected override void OnMouseEnter(EventArgs e)
		{
			MouseEnter?.Invoke(this, e);
		}

		public new event EventHandler MouseLeave;
		protected override void OnMouseLeave(EventArgs e)
		{
			MouseLeave?.Invoke(this, e);
		}

		public new event EventHandler SizeChanged;
		protected override void OnSizeChanged(EventArgs e)
		{
			SizeChanged?.Invoke(this, e);
		}

		public new event EventHandler VisibleChanged;
		protected override void OnVisibleChanged(EventArgs e)
		{
			VisibleChanged?.Invoke(this, e);
		}

        public xUserControl()
        {
            // The starting size is recorded so the first SizeChanged can compute anchor deltas.
            // The handler is attached to the redeclared SizeChanged, which OnSizeChanged raises.
            last_width = Width;
            last_height = Height;
			AutoScaleMode = AutoScaleMode.None;
            SizeChanged += EnhancedControl_SizeChanged;
        }

		protected override void OnLoad(EventArgs e)
        {
			if (lannevik.Framework.Setting.Runtime)
				try
				{
					// initialized stops a second subscription. OnPaint repeats the same check, so
					// the hookup also happens if ParentForm was null at load. If the parent is not
					// an xForm, the cast yields null, and the subscription throws and is ignored.
					if(!initialized && this.ParentForm != null)
					{
						(this.ParentForm as xForm).CmdKeyPressed += XUserControl_CmdKeyPressed;
						initialized = true;
					}
				}
				catch(Exception) { }
            base.OnLoad(e);
        }

		protected override void OnPaint(PaintEventArgs e)
		{
			if (lannevik.Framework.Setting.Runtime)
				try
				{
					if (!initialized && this.ParentForm != null)
					{
						(this.ParentForm as xForm).CmdKeyPressed += XUserControl_CmdKeyPressed;
						initialized = true;
					}
				}
				catch (Exception) { }
			base.OnPaint(e);
		}

		public override bool Focused => base.Focused;

		protected bool initialized;
		/// <summary>
		/// Set to true before each key hook runs; no code here resets it.
		/// </summary>
		protected bool user_event;

		[DefaultValue(xKeys.None)]
		public xKeys Hotkey { get; protected set; }

		protected virtual void OnHotkeyPressed(OnKeyPressedEventArgs e)
		{
		}
		protected virtual void OnReturnKeyPressed(OnKeyPressedEventArgs e)
		{
		}
		protected virtual void OnUpKeyPressed(OnKeyPressedEventArgs e)
		{
		}
		protected virtual void OnDownKeyPressed(OnKeyPressedEventArgs e)
		{
		}
		private void XUserControl_CmdKeyPressed(object sender, xForm.CmdKeyEventArgs e)
		{
			if (!this.Visible) return;
			var modifiers = e.KeyData & xKeys.Modifiers;
			var key = e.KeyData & xKeys.KeyCode;
			// The hotkey is compared with the full key data, modifiers included, and fires without
			// focus as long as the control is visible; it then takes focus. Other keys need focus
			// and are matched on the key code alone. Shift+Return therefore still reaches
			// OnReturnKeyPressed, with the modifiers passed in the arguments.
			if(e.KeyData == Hotkey && e.KeyData != xKeys.None)
            {
				user_event = true;
				OnHotkeyPressed(new OnKeyPressedEventArgs(key | modifiers));
				e.Handled = true;
				this.Focus();
				return;
            }
			if (!this.Focused) return;
			switch (key)
			{
				case xKeys.Return:
					user_event = true;
					OnReturnKeyPressed(new OnKeyPressedEventArgs(key | modifiers));
					e.Handled = true;
					break;
				case xKeys.Down:
					user_event = true;
					OnDownKeyPressed(new OnKeyPressedEventArgs(key | modifiers));
					e.Handled = true;
					break;
				case xKeys.Up:
					user_event = true;
					OnUpKeyPressed(new OnKeyPressedEventArgs(key | modifiers));
					e.Handled = true;
					break;
				default:
					break;
			}
		}

		#region Anchor and Dock styles
		private int last_width;
		private int last_height;
		/// <summary>
		/// Dock and anchor are applied by hand on every resize. The dock pass places docked
		/// children against the edges, then the anchor pass applies the size change since the last
		/// call. Example: a width change from 200 to 260 moves a Right-anchored child 60 pixels
		/// right and widens a Left|Right child by 60.
		/// </summary>
		private void EnhancedControl_SizeChanged(object sender, EventArgs e)
		{
			foreach (Control ctrl in this.Controls)
				switch (ctrl.Dock)
				{
					case DockStyle.Bottom:
						ctrl.Top = this.Height - ctrl.Height;
						ctrl.Left = 0;
						ctrl.Width = this.Width;
						break;
					case DockStyle.Top:
						ctrl.Top = 0;
						ctrl.Left = 0;
						ctrl.Width = this.Width;
						break;
					case DockStyle.Left:
						ctrl.Top = 0;
						ctrl.Left = 0;
						ctrl.Height = this.Height;
						break;
					case DockStyle.Right:
						ctrl.Top = 0;
						ctrl.Left = this.Width - ctrl.Width;
						ctrl.Height = this.Height;
						break;
					case DockStyle.Fill:
						ctrl.Top = 0;
						ctrl.Left = 0;
						ctrl.Width = this.Width;
						ctrl.Height = this.Height;
						break;
					default:
						break;
				}
			foreach (Control ctrl in this.Controls)
				switch (ctrl.Anchor)
				{
                    // Only the listed combinations move or stretch a child; others, such as
                    // Bottom|Right or all four sides, fall to default and stay unchanged.
                    case AnchorStyles.Right:
                    case AnchorStyles.Top | AnchorStyles.Right:
                        ctrl.Left += this.Width - last_width;
                        break;
                    case AnchorStyles.Right | AnchorStyles.Left:
                    case AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right:
                        ctrl.Width += this.Width - last_width;
                        break;

                    case AnchorStyles.Bottom:
                        ctrl.Top += this.Height - last_height;
                        break;
                    case AnchorStyles.Bottom | AnchorStyles.Top:
                        ctrl.Height += this.Height - last_height;
                        break;
                    case AnchorStyles.Top:
                        break;
                    case AnchorStyles.Left:
                        break;
                    case AnchorStyles.Top | AnchorStyles.Left:
                        break;
                    case AnchorStyles.Bottom | AnchorStyles.Left:
                        break;
                    case AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left:
                        break;
                    default:
                        break;
                }
            // Stored after both passes, so the next resize measures its delta from this size.
            last_width = this.Width;
            last_height = this.Height;
        }
		#endregion
		#region Layout
		private int suspended = 0;
		public new void SuspendLayout()
		{
			// Only the first of nested calls suspends base layout, drawing and each direct
			// xControl child; later calls only count.
			if(suspended == 0)
			{
				base.SuspendLayout();
                DrawingControl.Suspend(this);
				foreach(Control ctrl in this.Controls)
					if(ctrl is xControl)
						(ctrl as xControl).SuspendLayout();
			}
			suspended ++;
		}

		public new void ResumeLayout()
		{
			ResumeLayout(true);
		}
		public new void ResumeLayout(bool PerformLayout)
		{
			// Extra calls never drive the count below zero. At zero, children are resumed first,
			// then drawing, then base layout.
			if(suspended > 0)
				suspended --;
			if(suspended == 0)
			{
                foreach (Control ctrl in this.Controls)
                    if (ctrl is xControl)
                        (ctrl as xControl).ResumeLayout(PerformLayout);
                DrawingControl.Resume(this);
                base.ResumeLayout(PerformLayout);
			}
		}
		#endregion
		public bool IsSuspended { get { return suspended != 0; } }
		public bool IsActive { get { return suspended == 0; } }
		protected xKeys GetMarkedKey(string Text)
		{
			// Returns the key for the character after the first '&', uppercased, so "&Save" yields
			// the parse of "S". A trailing '&' makes the index read throw, and that, like a parse
			// failure, yields xKeys.None.
			int i = Text.IndexOf('&');
			if(i < 0) return xKeys.None;

			try
			{
				char c = Text[i+1];
				string sc = c.ToString()??"";
				return xKeysConverter.Parse(sc.ToUpper());
			}
			catch(Exception){}
			return xKeys.None;
		}




		public (RectangleF, StringFormat, bool) DetermineAmpersand(Graphics G,Rectangle CtrlArea,string Text)
		{
			// Measures where the marked character lands once the '&' is removed: for "&Open", the
			// range (0,1) of "Open" gives the bounds of "O". Without an '&', the whole area is
			// returned with a null format and false.
			int i = Text.IndexOf('&');
			if (i < 0)
				return (CtrlArea, (null as StringFormat), false);
			string str = Text.Remove(i, 1);
			CharacterRange[] chrranges =
			    {
					new CharacterRange(i, 1)
			    };
			StringFormat strfmt = new StringFormat();
		    strfmt.SetMeasurableCharacterRanges(chrranges);
			var rect = G.MeasureCharacterRanges(str, Font, CtrlArea, strfmt)[0].GetBounds(G);
			return (rect, strfmt, true);
		}





		public void DrawHotkeyText(Graphics G, Rectangle CtrlsArea, Font font, Brush Brush, string Text)
		{
			int i = Text.IndexOf('&');
			if(i < 0)
			{
				G.DrawString(Text, this.Font, Brush, CtrlsArea);
				return;
			}
			else
			{
				string str = Text.Remove(i, 1);
                CharacterRange[] chrranges =
				{
					new CharacterRange(i, 1)
				};
				StringFormat strfmt = new StringFormat();
				strfmt.SetMeasurableCharacterRanges(chrranges);
				G.DrawString(str, this.Font, Brush, CtrlsArea, strfmt);
                RectangleF rect = G.MeasureCharacterRanges(str, Font, CtrlsArea, strfmt)[0].GetBounds(G);
                // The underline is a filled rectangle that starts Font.Height - 1 below the
                // character's top and is rect.Height - font.Height + 1 tall. With both font
                // heights and the measured height at 15, it is one pixel at rect.Y + 14.
                int y = (int)rect.Y + (this.Font.Height - 1);
                int h = (int)rect.Height - font.Height + 1;
                rect = new Rectangle((int)rect.X, y, (int)rect.Width, h);
                G.FillRectangle(Brush, rect);
            }
        }








		/// <summary>
		/// Empty here; derived classes may override it.
		/// </summary>
		public virtual void LanguagePaint(string Handle)
		{
		}
	}
}
