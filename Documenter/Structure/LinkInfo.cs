/*
 * Records a cross-reference target taken from a ContentNode: its title, a link id made from the
 * topic id by Prepare.GetLinkId, the root and original file names, and the link type.
 */
using lannevik.Edit;
using lannevik.Types;
using lannevik.Types.Formats;

namespace Documenter.Structure
{
	/// <summary>
	/// Informationen zu einem Querverweis.
	/// </summary>
	public class LinkInfo
	{
		public string title;
		public string id;
		public string root_filename;
		public string original_filename;
		public LinkTypes linktype;

		public LinkInfo(ContentNode Node, LinkTypes LinkType)
		{
			title = Node.Title;
			id = Prepare.GetLinkId(Node.TopicId);

			(Text RootFilename, Text OriginalFilename) = Prepare.GetFilename(Node);
			root_filename = RootFilename;
			original_filename = OriginalFilename;
			linktype = LinkType;
		}
	}
}
