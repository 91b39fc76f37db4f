/*
 * One marker code entry: sort value, key, phrase and description.
 */
namespace Documenter.Structure
{
	public class Sequence
	{
		public string Sort;
		public string Key;
		public string Phrase;
		public string Description;
	}
}
