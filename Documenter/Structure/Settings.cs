/*
 * Groups all output settings: general output, author data, watermark, logo and one settings object
 * per target format. Field initializers create the per-target objects before the constructor runs.
 * The constructor then applies Fields.SetPublicDefaults with SetAll to the public fields.
 */
using lannevik.Dialog;
using lannevik.Edit.Structure;
using lannevik.Universal;
using System.Windows.Forms;
using Images = Documenter.Properties.Resources;
using lannevik.Structure;
using lannevik.Types.Formats;
using lannevik.Generic.Structure;
using lannevik.Types;

namespace Documenter.Structure
{
	/// <summary>
	/// Diverse Einstellungen der Ausgabe.
	/// </summary>
	public class Settings
	{
		public Output Output;

		public AuthorDocument AuthorDocument;
		public Watermark Watermark;
		public Logo Logo;

		public HtmlSettings HtmlSettings = new HtmlSettings();
		public DynamicSettings DynamicSettings = new DynamicSettings();
		public ChmSettings ChmSettings = new ChmSettings();
		public TexSettings TexSettings = new TexSettings();
		public RtfSettings RtfSettings = new RtfSettings();
		public EpubSettings EpubSettings = new EpubSettings();

		public Settings()
		{
			Fields.SetPublicDefaults(this, InitDefaultMode.SetAll);
		}
	}
}
