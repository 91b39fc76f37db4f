using lannevik.Crypt;
using System.Windows.Forms;
using System.Drawing;

namespace lannevik.Actuator
{
	/// <summary>
	/// Holds the text, image and typed tag for one tree node. Assigning Image also sets ImageKey to
	/// a hash string computed from that image.
	/// </summary>
	public class lannevikTreeViewHook<T>
	{
		internal TreeNode node;

		public string Text;

		public string ImageKey;

		private Image image;

		public T HookTag;

		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
				ImageKey =Hashing.GetHashString(image);
			}
		} //public Image Image

		public string ToString()
		{
			return HookTag.ToString();
		}
	}
}//namespace lannevik.Actuator
