/*
 * A panel that stacks child controls vertically inside an inner panel and scrolls them with its
 * own scroll bar. Add registers each control, then SetBar sizes the bar from the total height of
 * visible controls and PlaceControls positions them from the bar value. Both run again on resize,
 * scroll, visibility change and removal. Selection follows focus: a focused child becomes the
 * selected control and is scrolled into view. The mouse wheel and the parent xForm's PageUp,
 * PageDown, Home and End keys move focus between children.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using lannevik.Dialog;
using lannevik.Keyboard;
using lannevik.Framework;
using lannevik.Generics;
using lannevik.Types;

namespace lannevik.Actuator
{
	public class VerticalScrollPanel : Panel
	{
		private VScrollBar bar;
		private Panel panel;
		/// <summary>
		/// Reentry counter: while SetBar or PlaceControls runs, a nested call to either returns at
		/// once.
		/// </summary>
		private int eve;
		/// <summary>
		/// Managed children in stacking order; panel.Controls holds the same controls, but indexes
		/// and selection refer to this list.
		/// </summary>
		private List<Control> ctrls = new List<Control>();
		private Control selected_ctrl;
		private xForm parent_form;
		/// <summary>
		/// Wheel delta not yet used, carried between wheel events; each MOUSE_DELTA_STEPSIZE of it
		/// moves focus by one control.
		/// </summary>
		private int mouse_delta;
		private const int MOUSE_DELTA_STEPSIZE = 15;
		/// <summary>
		/// Nesting depth of SuspendLayout; SetBar and PlaceControls do nothing while it is nonzero.
		/// </summary>
		private int suspended;

		public VerticalScrollPanel()
        {
			bar = new VScrollBar();
			bar.TabIndex = 100;
			bar.Dock = DockStyle.Right;
			Controls.Add(bar);

			panel = new Panel();
			panel.TabIndex = 1;
			panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			// The inner panel leaves room for the bar on the right and is anchored on all sides,
			// so it follows later resizes.
			panel.Size = new Size(this.Width - bar.Width - panel.Margin.Right, this.Height );
			Controls.Add(panel);

			this.SizeChanged += new System.EventHandler(this.VerticalScrollPanel_SizeChanged);
			bar.Scroll += new ScrollEventHandler(VerticalScrollPanel_Scroll);
			Paint += new PaintEventHandler(VerticalScrollPanel_Paint);
			MouseWheel += new MouseEventHandler(VerticalScrollPanel_MouseWheel);
        }

		private void VerticalScrollPanel_Paint(object sender, PaintEventArgs e)
		{
			// The parent form is looked up on paint. If it is not an xForm, the subscription
			// throws and is ignored, parent_form stays null and the lookup repeats on the next
			// paint.
			if(parent_form == null)
			{
				parent_form = this.FindForm() as xForm;
				try { parent_form.CmdKeyPressed += Parent_form_CmdKeyPressed; } catch(Exception) { }
			}

			Show();
		}

		private void VerticalScrollPanel_MouseWheel(object sender, MouseEventArgs e)
		{
			if(e.Delta == 0) return;

			if(ctrls.Count == 0) return;

			Control ctrl = selected_ctrl;
			if(ctrl == null) return;

			int i = this.Selected;
			if(i < 0) return;
			int sum = 0;

			// Example with 25-pixel controls, Height 100, Selected 10 and Delta +120: loops is 8,
			// and the loop adds the heights of controls 10 to 7 until sum reaches 100. That leaves
			// i at 6 and mouse_delta at 60 for the next event, and focus moves to control 6.
			mouse_delta += e.Delta;
			int loops = mouse_delta / MOUSE_DELTA_STEPSIZE;
			// A negative delta walks forward through ctrls, by at most one panel height of
			// controls.
			if(mouse_delta < 0)
			{
				loops = -loops;
				while(loops>0 && sum<this.Height && i<ctrls.Count)
				{
					ctrl = ctrls[i];
					sum += ctrl.Height;
					i++;
					loops--;
					mouse_delta += MOUSE_DELTA_STEPSIZE;
				}
				if(i >=ctrls.Count) i = ctrls.Count-1;
			}
			else
			{
                while (loops > 0 && sum < this.Height && i >= 0)
                {
                    ctrl = ctrls[i];
                    sum += ctrl.Height;
                    i--;
                    loops--;
                    mouse_delta -= MOUSE_DELTA_STEPSIZE;
				}
				if(i<0) i=0;
			}
			ctrls[i].Focus();
		}

		private void Parent_form_CmdKeyPressed(object sender, xForm.CmdKeyEventArgs e)
        {
			if(ctrls.Count == 0) return;

			Control ctrl = selected_ctrl;
			if(ctrl == null) return;

			// Keys act only while the selected child itself has focus.
			if(!ctrl.Focused) return;
			int i = Selected;
			int sum;
			switch (e.KeyCode)
			{
				case xKeys.PageDown:
					sum = 0;
					// Advances past controls until their heights add up to one panel height, then
					// clamps to the last index; PageUp mirrors this backwards and clamps at 0.
					while(sum < this.Height && i<ctrls.Count)
					{
						ctrl = ctrls[i];
						sum += ctrl.Height;
						i++;
                    }
					if(i >= ctrls.Count) i = ctrls.Count-1;
					ctrls[i].Focus();
					break;
				case xKeys.PageUp:
					sum = 0;
                    while (sum < this.Height && i >= 0)
                    {
                        ctrl = ctrls[i];
                        sum += ctrl.Height;
                        i--;
                    }
					if(i<0) i=0;
					ctrls[i].Focus();
					break;
				case xKeys.Home:
					ctrls[0].Focus();
					break;
				case xKeys.End:
					ctrls[ctrls.Count-1].Focus();
					break;
				default:
					break;
			}
		}

		private void VerticalScrollPanel_Scroll(object sender, ScrollEventArgs e)
		{
			PlaceControls();
		}

		private void VerticalScrollPanel_SizeChanged(object sender, System.EventArgs e)
		{
			SetBar();
			PlaceControls();
		}

		private int GetTotalHeightOfControls()
		{
			int i = 0;
			foreach(Control ctrl in ctrls)
				if(ctrl.Visible) i += ctrl.Height;
			return i;
        }

		private Control GetFirstFullVisibleControl()
        {
            foreach (Control ctrl in ctrls)
                if(ctrl.Visible && ctrl.Top >=0)
					return ctrl;
			return null;
        }
		/// <summary>
		/// Add a control to the control-array.
		/// </summary>
		/// <returns>
		/// Returns the control-array item-count.
		/// </returns>
		public int Add()
        {
			// Creator builds the type named by ItemsTypeName; the cast throws unless the result is
			// a Control.
			Control i = (Control)Creator.Create(ItemsTypeName);
            return Add(i);
        }
		/// <summary>
		/// Add a control to the control-array.
		/// </summary>
		public int Add<T>() where T : Control
        {
			Control e = (Control)Creator.Create<T>(false);
			return Add(e);
        }
		/// <summary>
		/// Add a control to the control-array.
		/// </summary>
		public int Add(Control Ctrl)
        {
			// The control is scaled to the current font size and made 3 pixels narrower than the
			// inner panel. Anchoring it left and right makes it follow the panel's width.
			DialogScaling.Scale(Interaction.GetParentForm(this), Ctrl, Setting.FontSize);
			Ctrl.Dock = DockStyle.None;
			Ctrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			int w = panel.Width -3;
			Ctrl.Width = w;
			ctrls.Add(Ctrl);
			panel.Controls.Add(Ctrl);

			SetBar();
			PlaceControls();
			Ctrl.VisibleChanged += Ctrl_VisibleChanged;
			Ctrl.GotFocus += Ctrl_GotFocus;
			// If the panel or its bar holds focus, focus is handed to the first child.
			if (this.Focused || panel.Focused || bar.Focused)
            {
				if (!ctrls[0].Focused)
					ctrls[0].Focus();
            }
			// Returns the new count, not the index; the new control's index is this count minus
			// one.
			return ctrls.Count;
		}

		private void Ctrl_GotFocus(object sender, EventArgs e)
		{
			OnSelectionChanged(sender as Control);
		}

		private void Ctrl_VisibleChanged(object sender, System.EventArgs e)
		{
			SetBar();
			PlaceControls();
		}

		public void Remove(int Index)
		{
			ctrls[Index].VisibleChanged -= Ctrl_VisibleChanged;
			panel.Controls.Remove(ctrls[Index]);
			ctrls.RemoveAt(Index);
			// The bar is recalculated here, as in Remove(Control).
			SetBar();
			PlaceControls();
		}

		public void Remove(Control Ctrl)
		{
			Ctrl.VisibleChanged -= Ctrl_VisibleChanged;
			panel.Controls.Remove(Ctrl);
			ctrls.Remove(Ctrl);
			SetBar();
			PlaceControls();
		}

		public void Clear()
        {
			SuspendLayout();
			foreach (Control Ctrl in ctrls)
            {
				Ctrl.VisibleChanged -= Ctrl_VisibleChanged;
				panel.Controls.Remove(Ctrl);
			}
			ctrls.Clear();
			// The bar is reset directly here; the closing ResumeLayout still runs PlaceControls
			// and SetBar once the suspension count returns to zero.
			bar.Value = 0;
			bar.Enabled = false;
			ResumeLayout();
        }

		private void SetBar()
		{
			if(suspended != 0 || eve != 0) 
				return;

			try
			{
				eve++;
				int th = GetTotalHeightOfControls();
				// When everything fits, the bar is disabled, and PlaceControls then stacks from 0.
				if(th < this.Height)
				{
					bar.Enabled = false;
				}
				else
				{
					int top;
					if(ctrls.Count >0)
						top = -ctrls[0].Top;
					else
						top = 0;
					
					// With Maximum as the content height and LargeChange as the view height, user
					// scrolling reaches about th - Height + 1, which brings the last control to
					// the bottom. Value comes from the first control's current offset, clamped at
					// 0.
					bar.Maximum = th;
					bar.LargeChange = this.Height;
					if(top < 0) top = 0;
					bar.Value = top;
					bar.Enabled = true;
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				eve--;
			}
        }

		private void PlaceControls()
        {
            if (suspended != 0 || eve != 0)
                return;
            try
            {
				eve++;
				int top = 0;
				// A disabled bar means no offset, so the controls stack from 0.
				if(bar.Enabled) top = -bar.Value;

				foreach (Control ctrl in ctrls)
					if(ctrl.Visible)
					{
						ctrl.Top = top;
						ctrl.Invalidate();
						top += ctrl.Height;
					}

				// If the stack ends above the bottom while the content is taller than the view,
				// every control is shifted down so the last one touches the bottom. Example:
				// Height 100, total 150 and bar.Value 80 give tops from -80 with the stack ending
				// at 70. A shift of 30 moves the stack to start at -50.
				if(top < this.Height)
				{
					if(GetTotalHeightOfControls() > this.Height)
					{
						top = this.Height - top;
						foreach (Control ctrl in ctrls)
							if(ctrl.Visible)
							{
								ctrl.Top = ctrl.Top + top;
								ctrl.Invalidate();
							}
                    }
				}
			}
			catch(Exception)
			{
			}
			finally
			{
				eve--;
			}
		}

		public void ScrollControlIntoView(Control Ctrl)
        {
			if(GetTotalHeightOfControls() < this.Height) return;

			if (!Ctrl.Visible)
				Ctrl.Visible = true;
			// top is the shift needed: positive for a control above the view, negative for one
			// past the bottom. Height 100 and a control at Top 90 with Height 25 give -15, which
			// raises bar.Value by 15. When both cases hold, the bottom case wins.
			int top = 0;
			if (Ctrl.Top < 0)
				top = -Ctrl.Top;
			if (Ctrl.Top + Ctrl.Height > this.Height)
				top = this.Height - (Ctrl.Top + Ctrl.Height);
			try
			{
				top = bar.Value - top;
				top = top.Minor(bar.Maximum);
				bar.Value = top;
			}
			catch (Exception)
			{ }
			PlaceControls();

		}

        #region Work interface
        public bool IsSuspended { get { return suspended != 0; } }
		/// <summary>
		/// Nested calls are counted, and only the outermost call suspends base layout and drawing.
		/// Only the matching outermost ResumeLayout re-places controls and recalculates the bar.
		/// </summary>
		public new void SuspendLayout()
		{
			suspended++;
			if(suspended > 1) return;
			base.SuspendLayout();
            Interaction.SuspendDrawing(this);
		}

		public new void ResumeLayout()
		{
			suspended--;
			if(suspended != 0) return;
            Interaction.ResumeDrawing(this);
			base.ResumeLayout();
			PlaceControls();
			SetBar();
		}
		#endregion
		[Category("Misc")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true)]
		[DefaultValue(null)]
		public string ItemsTypeName { get; set; }


		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true)]
		[DefaultValue(0)]
		public int Count { get { return ctrls.Count; } }
		public List<Control> Items { get { return ctrls; } }
        public bool IsCurrentlyVisible(Control Ctrl)
		{
			// True for any overlap with the view, including partial overlap: a control at Top -10
			// with Height 25 still counts.
			if(Ctrl.Top < this.Height && Ctrl.Top + Ctrl.Height >=0)
				return true;
			return false;
        }



		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true)]
		[DefaultValue(null)]
		public event EventHandler SelectionChanged;

		public virtual Control SelectedItem
		{
			get { return selected_ctrl; }
			set
			{
				// Only controls already in ctrls can be selected; other values are ignored.
				foreach (Control item in ctrls)
					if (item == value)
					{
						selected_ctrl = value;
						OnSelectionChanged(selected_ctrl);
					}
			}
		}

		public int Selected
		{
			get
			{
				// Linear search; -1 when nothing is selected or the selected control is no longer
				// in ctrls.
				for (int idx = 0; idx < ctrls.Count; idx++)
					if (ctrls[idx] == selected_ctrl) return idx;
				return -1;
			}
			set
			{
				// Negative values and an empty list are ignored, and too large an index is
				// clamped: 9 on five controls selects index 4.
				int idx = value;
				if (idx < 0 || ctrls.Count == 0) return;
				if (ctrls.Count <= idx) idx = ctrls.Count - 1;

				selected_ctrl = ctrls[idx];
				OnSelectionChanged(selected_ctrl);
			}
		}
		protected virtual void OnSelectionChanged(Control sender)
		{
			// Every selection path ends here. The control is stored and scrolled into view, then
			// SelectionChanged is raised, and exceptions from its handlers are discarded.
			selected_ctrl = sender;
			ScrollControlIntoView(selected_ctrl);

			try
			{
				SelectionChanged?.Invoke(this, new EventArgs());
			}
			catch (Exception)
			{ }
		}
	}
}
/*
Controls : Panel
 Panel : Any Controls
 Bar
*/
