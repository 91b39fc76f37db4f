/*
 * Turns the editor's WPF FlowDocument into an XML tree, and walks its blocks to gather paragraphs
 * and images or to restyle fonts. Xml saves the document as XAML, collects the image controls in
 * document order and then rewrites each InlineUIContainer node into an InlineImage node that
 * carries that image's size and hex data. The result is wrapped with a Defaults node holding
 * DefaultFont. Every block walk here covers top-level paragraphs and the paragraphs directly
 * inside list items, and looks only at each paragraph's direct inlines.
 */
using lannevik.Edit.Actuator;
using lannevik.Framework;
using lannevik.Transform;
using lannevik.Types;
using lannevik.Xml;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using ListView = System.Windows.Controls.ListView;

namespace lannevik.Edit.Actuator
{
	using Paragraph = System.Windows.Documents.Paragraph;
	// RichTextBoxWPF
	public partial class RichTextBoxWPF : System.Windows.Controls.UserControl
	{
		#region Public Fields

		/// <summary>
		/// Set by RTFwpf_SelectionChanged when the selection starts at an image, and reset to false
		/// on every selection change.
		/// </summary>
		public bool IsImageSelected;

		/// <summary>
		/// The image found by RTFwpf_SelectionChanged; null when IsImageSelected is false.
		/// </summary>
		public System.Windows.Controls.Image SelectedImage;

		#endregion Public Fields
		
		/// <summary>
		/// Inlines whose font family source text matches one of these through ContainsOne keep
		/// their font when FormatFontFamily runs.
		/// </summary>
		private static string[] except_fonts = {"Webdings", "Wingding", "lannevik"};
		
		#region Public Constructors


		public RichTextBoxWPF()
		{
			// Builds RTFwpf from the XAML; the rest of the editor setup waits for the Loaded
			// event.
			InitializeComponent();
			
		}


		#endregion Public Constructors

		#region Public Properties

		/// <summary>
		/// Get the XML representation of my data
		/// </summary>
		public XmlNode Xml
		{
			get
		    {
			    // Marshall XML Document
			    //_______________________________________________________________________________
				TextRange range = new TextRange(RTFwpf.Document.ContentStart, RTFwpf.Document.ContentEnd);

				MemoryStream memory = new MemoryStream();
				// The third argument asks TextRange.Save to keep the text elements, so the XAML
				// includes the InlineUIContainer nodes that FixXamlImages looks for.
				range.Save(memory, DataFormats.Xaml, true);

				// Get the string version and fix the <LineBreak></LineBreak>
				// issue by expanding it out.
				String content = System.Text.Encoding.UTF8.GetString(memory.ToArray()).Replace("<LineBreak />", "<LineBreak></LineBreak>");

				// Get a list of all the visual images.
				//___________________________________________________________________________
				List<System.Drawing.SizeF> sizes;
				// images and sizes are parallel lists in document order, so entry n of one matches
				// entry n of the other; FixXamlImages consumes both from the front.
				List<System.Drawing.Image> images = FindXamlImgages(out sizes );
				ListAllSystemImages();

				// Modify XML into my format, replace any image with the actual data
				// and return it all into the root node.
				//_______________________________________________________________________________
				XmlNode node = XmlNode.Parse(content, false);

				// Pairs images with XAML nodes purely by order: the first InlineUIContainer found
				// gets the first image, the second gets the next, and so on.
				FixXamlImages( node.SubNodes, images, sizes );

				XmlNode defaults = new XmlNode("Defaults");
				defaults.AddSubNode( ValueTo.FontToXml(DefaultFont));
				
				// Build the new XML document
				//_______________________________________________________________________________
				XmlNode docket = new XmlNode("lannevik-RichText-XML");
				// Defaults goes in as the first child of the root and the parsed document as the
				// second.
				docket.AddSubNode(defaults);
				docket.AddSubNode(node);

				return docket;
			}
		}
		
		#endregion Public Properties

		private System.Windows.TextDecorationCollection GetFontDecoration(bool? Underline)
		{
			// Both null and false give no underline, because a null decoration collection clears
			// the run's decorations.
			if (Underline == true)
				return TextDecorations.Underline;

			return null;
		}
		private System.Windows.FontStyle GetFontStyle(bool? Italic)
		{
			// A null flag counts as not italic.
			if (Italic == true) return System.Windows.FontStyles.Italic;

			return System.Windows.FontStyles.Normal;
		}

		private System.Windows.FontWeight GetFontWeight(bool? Bold)
		{
			return (Bold == true) ? System.Windows.FontWeights.Bold : System.Windows.FontWeights.Normal;
		}

		private string GetFontFamilyName(string FamilyName)
		{
			// Used when a snippet carries no font name.
			return FamilyName ?? "Arial";
		}

		private double GetFontSize(double? Size)
		{
			// Used when a snippet carries no size, so such text comes out at 12.
			return Size ??  12;
		}

		#region Public Methods

		/// <summary>
		/// Get a list of all visual images from the document.
		/// </summary>
		/// <returns></returns>
		public List<System.Windows.Controls.Image> ListAllSystemImages()
		{
			List<System.Windows.Controls.Image> images = new List<System.Windows.Controls.Image>();

			// Uses the same paragraph set as ListAllParagraps, so images nested inside Spans are
			// not listed.
			foreach (Paragraph paragragh in ListAllParagraps())
			{
				foreach (Inline inline in paragragh.Inlines)
				{
					if (inline is InlineUIContainer)
					{
						InlineUIContainer ui = (InlineUIContainer)inline;

						if (ui.Child is System.Windows.Controls.Image)
						{
							System.Windows.Controls.Image img = (System.Windows.Controls.Image)ui.Child;
							images.Add(img);
						}
					}
				}
			}

			return images;
		}

		/// <summary>
		/// Find any image controls within the document
		/// </summary>
		/// <param name="Sizes"></param>
		/// <returns></returns>
		private List<System.Drawing.Image> FindXamlImgages(out List<System.Drawing.SizeF> Sizes)
		{
			// image.Width and Height are NaN unless they were set explicitly, and that NaN is what
			// gets recorded.
			Sizes = new List<SizeF>();
			List<System.Drawing.Image> list = new List<System.Drawing.Image>();

			foreach (Block block in RTFwpf.Document.Blocks)
			{
				// Paragraphs
				if (block is Paragraph)
				{
					// The try wraps the whole paragraph, so a failing ToImage skips the rest of
					// that paragraph's images. Because both lists are added to only after ToImage
					// succeeds, they stay the same length.
					try
					{
						var paragraph = (Paragraph)block;

						foreach (var inline in paragraph.Inlines)
						{
							if (inline is InlineUIContainer)
							{
								var ui = (InlineUIContainer)inline;

								if (ui.Child is System.Windows.Controls.Image)
								{
									var image = (System.Windows.Controls.Image)ui.Child;
									var system_image = image.ToImage();
									list.Add(system_image);
									Sizes.Add(new SizeF((float)image.Width,(float)image.Height)); 
								}
							}
						}
					}
					catch (Exception) { }
				}

				// Lists
				if (block is List)
				{
					// Get each items paragraph within the list block
					try
					{
						var items = (List)block;
						foreach (ListItem item in items.ListItems)
						{
							// add the list of paragraph blocks to my paragraph list
							foreach (Block itemBlock in item.Blocks)
							{
								if (itemBlock is Paragraph)
								{
									Paragraph paragraph = (Paragraph)itemBlock;
									// Now go through my paragraghs in plugin 'em in my paragraph
									// list
									try
									{
										foreach (var inline in paragraph.Inlines)
										{
											if (inline is InlineUIContainer)
											{
												var ui = (InlineUIContainer)inline;

												if (ui.Child is System.Windows.Controls.Image)
												{
													var image = (System.Windows.Controls.Image)ui.Child;
													var system_image = image.ToImage();
													list.Add(system_image);
													Sizes.Add(new SizeF((float)image.Width, (float)image.Height));
												}
											}
										}
									}
									catch (Exception) { }
								}
							}
						}
					}
					catch (Exception) { }
				}
			}

			return list;
		}

		/// <summary>
		/// Find all images in the document and swap out the child
		/// </summary>
		/// <param name="Nodes"></param>
		/// <param name="Images"></param>
		/// <param name="Sizes"></param>
		private void FixXamlImages(List<XmlNode> Nodes, List<System.Drawing.Image> Images, List<SizeF> Sizes)
		{
			foreach (XmlNode node in Nodes)
			{
				// Once a node is replaced its children are not visited. Worked case: with two
				// images, the first match reads index 0 and then removes it, so the second match
				// also reads index 0 and gets the second image. When either list runs out, later
				// containers are left as they are.
				if (node.Name == "InlineUIContainer" && Images.Count > 0 && Sizes.Count > 0)
				{
					node.Name = "InlineImage";
					node.AddAttribute("Width", Sizes[0].Width.ToString());
					node.AddAttribute("Height", Sizes[0].Height.ToString());
					node.EncodedValue = Images[0].ImageToHex();
					Images.RemoveAt(0);
					Sizes.RemoveAt(0);
				}
				else
					FixXamlImages(node.SubNodes, Images, Sizes);
			}
		}

		public void FormatFontFamily(Font Font)
		{
			// Font.Size is handed straight to the WPF inlines as their FontSize.
			double NewFontSize = Font.Size;
			System.Windows.Media.FontFamily NewFontFamily = new System.Windows.Media.FontFamily(Font.FontFamily.Name);

			// The caret is saved and put back after the font change.
			var pos = RTFwpf.CaretPosition;

			foreach (Block block in RTFwpf.Document.Blocks)
				FormatFontFamily(block, Font.Name, NewFontFamily, NewFontSize);

			RTFwpf.CaretPosition = pos;
		}

		/// <summary>
		/// Only Paragraph and List blocks are handled; any other block type is skipped.
		/// </summary>
		private void FormatFontFamily(Block Block, string FontName, System.Windows.Media.FontFamily NewFontFamily, double NewFontSize)
		{
			if (Block is Paragraph)
			{
				var paragraph = (Paragraph)Block;

				foreach (Inline item in paragraph.Inlines)
					FormatFontFamily(item, FontName, NewFontFamily, NewFontSize);
			}
			else if (Block is System.Windows.Documents.List)
			{
				var items = (System.Windows.Documents.List)Block;

				foreach (ListItem listitem in items.ListItems)
				{
					foreach (Block block in listitem.Blocks)
					{
						if (block is Paragraph)
						{
							var paragraph = (Paragraph)block;

							foreach (Inline inline in paragraph.Inlines)
								FormatFontFamily(inline, FontName, NewFontFamily, NewFontSize);
						}
					}
				}
			}
		}

		private void FormatFontFamily(Inline item, string FontName, System.Windows.Media.FontFamily NewFontFamily, double NewFontSize)
		{
			var font_family = item.FontFamily;
			// The check runs on the plain text of the family source; a match leaves both the
			// family and the size of that inline unchanged.
			var text = TransformString.ToText(font_family.Source);

			if (text.ContainsOne(false, except_fonts))
				return;

			// The family is compared against Font.Name, but the replacement family is built from
			// Font.FontFamily.Name.
			if (font_family.Source != FontName)
				item.FontFamily = NewFontFamily;

			if (item.FontSize != NewFontSize)
				item.FontSize = NewFontSize;
		}

		/// <summary>
		/// Get a list of all paragraphs within the document
		/// </summary>
		/// <returns></returns>
		public List<Paragraph> ListAllParagraps()
		{
			// Paragraphs come out in document order, and a list's item paragraphs take the place
			// of that list. Deeper nesting, such as a list inside a list item, is not walked.
			var paragraphs = new List<Paragraph>();

			foreach (Block block in RTFwpf.Document.Blocks)
			{
				if (block is Paragraph)
				{
					paragraphs.Add(block as Paragraph);
				}
				else if (block is List)
				{
					foreach (ListItem items in ((List)block).ListItems)
					{
						foreach (Block itemBlock in items.Blocks)
						{
							if (itemBlock is Paragraph)
							{
								paragraphs.Add(itemBlock as Paragraph);
							}
						}
					}
				}
			}

			return paragraphs;
		}

		#endregion Public Methods
	}
}
