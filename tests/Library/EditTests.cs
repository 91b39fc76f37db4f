using lannevik.Edit;
using lannevik.Transform;
using Xunit;

namespace Tests.Library
{
	// lannevik.Edit parts the Documenter jobs rest on and that load without WPF.
	public class EditTests
	{
		[Fact]
		public void TableFrameStyleButtonCyclesThroughEveryStyle()
		{
			// The table editor's frame-style button steps with Enumeration.Next: it must reach each
			// style once and come back to None, never sticking on one value.
			var seen = new System.Collections.Generic.HashSet<FrameStyles>();
			FrameStyles style = FrameStyles.None;
			for (int i = 0; i < Enumeration<FrameStyles>.Items().Length; i++)
			{
				Assert.True(seen.Add(style));
				style = Enumeration<FrameStyles>.Next(style);
			}
			Assert.Equal(FrameStyles.None, style);

			// The lines the TeX export draws for a style.
			Assert.Equal(FrameStyles.OutsideVertical | FrameStyles.InsideVertical | FrameStyles.InsideHorizontal, FrameStyles.Full & (FrameStyles)7);
			Assert.Equal(FrameStyles.OutsideVertical, FrameStyles.Outline & (FrameStyles)7);
			Assert.Equal((FrameStyles)0, FrameStyles.Inline & FrameStyles.OutsideVertical);
		}

		[Fact]
		public void ExportsFindTheNodesTheTreeProduces()
		{
			// Chapters are made as Header/SubHeader (code titles as Custom) and looked for as
			// Chapter/section; RTF paragraphs keep the default type.
			Assert.Equal(ContentType.Chapter, ContentType.Header);
			Assert.Equal(ContentType.section, ContentType.SubHeader);
			Assert.Equal(ContentType.section, ContentType.Custom);
			Assert.Equal(ContentType.Paragraph, default(ContentType));
			Assert.Equal(SnippetTypes.EmbeddedImage, SnippetTypes.IMAGE);
		}
	}
}
