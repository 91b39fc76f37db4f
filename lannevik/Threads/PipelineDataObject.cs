/*
 * Plain data holder for a pipeline item, with a number and flags for first and last position.
 */
namespace lannevik.Threads
{
	public class PipelineDataObject
	{
		public PipelineDataObject()
		{
			is_first = false;
			is_last = false;
		}

		public PipelineDataObject(bool IsFirst, bool IsLast)
		{
			is_first = IsFirst;
			is_last = IsLast;
		}

		public int is_no;

		public bool is_first;
		public bool is_last;
	}
}
