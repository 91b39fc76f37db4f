using lannevik.Transform;
using lannevik.Xml;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using ListView = System.Windows.Controls.ListView;
using System.Windows;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Documents;
using lannevik.Edit.Actuator;
using lannevik.Framework;
using lannevik.Keyboard;
using lannevik.Types;

namespace lannevik.Edit.Actuator
{
	using Paragraph = System.Windows.Documents.Paragraph;
    // RichTextBoxWPF
    //_______________________________________________________________________________________

    /// <summary>
    /// RichTextBox is the control that does all the formatting,
    /// it can accept rich text and display it too.
    /// </summary>
    public partial class RichTextBoxWPF : System.Windows.Controls.UserControl
	{
		private bool isSetUp;

		private void RTFwpf_Loaded(object sender, RoutedEventArgs e)
		{
			// At design time there is no live document to set up, so the styles, handlers and key
			// bindings are skipped.
			if (Setting.Designtime)
				return;

			if (isSetUp)
				return;
			isSetUp = true;

			// IsDocumentEnabled lets embedded UI elements such as images take part in selection
			// and input.
			RTFwpf.IsDocumentEnabled = true;
			RTFwpf.SelectionChanged += RTFwpf_SelectionChanged;

			// Set default paragraph style to a margin of 3
			var style = new System.Windows.Style(typeof(Paragraph));
			style.Setters.Add(new Setter(Block.MarginProperty, new Thickness(3)));
			// Adding to Resources throws if the key is already there, so this setup runs only on
			// the first Loaded.
			this.RTFwpf.Document.Resources.Add(typeof(Paragraph), style);

			style = new System.Windows.Style(typeof(List));
			style.Setters.Add(new Setter(Block.MarginProperty, new Thickness(3)));
			this.RTFwpf.Document.Resources.Add(typeof(List), style);

			KillShortCut(xKeys.Control | xKeys.Shift, xKeys.L);
			KillShortCut(xKeys.Control | xKeys.Shift, xKeys.T);
			KillShortCut(xKeys.Control | xKeys.Shift, xKeys.R);
			KillShortCut(xKeys.Control | xKeys.Shift, xKeys.N);
			KillShortCut(xKeys.Control, xKeys.E);
			KillShortCut(xKeys.Alt, xKeys.T);


		}
		/// <summary>
		/// Binding the gesture to NotACommand overrides RichTextBox's built-in shortcut, so the key
		/// press does nothing.
		/// </summary>
		private void KillShortCut(xKeys Modifiers, xKeys Key)
		{
			var keyboard = KeyInterop.KeyFromVirtualKey((int)Key);

			var modifierKeys = xKeysConverter.ConvertToModifierKeys(Modifiers);

			var customcommand = new KeyBinding(ApplicationCommands.NotACommand, keyboard, modifierKeys);

			RTFwpf.InputBindings.Add(customcommand);
		}

		/// <summary>
		/// Walks forward from the selection start to find an image, either as an adjacent element
		/// or inside an InlineUIContainer.
		/// </summary>
		private void RTFwpf_SelectionChanged(object sender, RoutedEventArgs e)
		{
			// Check whether the selection starts at an image
			IsImageSelected = false;
			SelectedImage = null;

			var range = RTFwpf.Selection;
			var position = range.Start;
			Inline inline;

			do
			{
				if (position == null)
					break;

				// Find out what sort of item is at this position
				DependencyObject parent = position.GetAdjacentElement(LogicalDirection.Forward);

				if (parent is System.Windows.Controls.Image)
				{
					IsImageSelected = true;
					SelectedImage = parent as System.Windows.Controls.Image;
					return;
				}

				inline = parent as Inline;

				if ((inline != null) && (inline is InlineUIContainer ui))
				{
					IsImageSelected = ui.Child is System.Windows.Controls.Image;

					if (IsImageSelected)
					{
						SelectedImage = ui.Child as System.Windows.Controls.Image;
						return;
					}
				}

				position = position.GetNextContextPosition(LogicalDirection.Forward);
			}
			while (inline == null && position != range.End);
		}
	}
}
