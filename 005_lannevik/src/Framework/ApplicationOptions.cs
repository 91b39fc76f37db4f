using System;

namespace lannevik.Framework
{
	public class ApplicationOptions
	{
		public int Version;

		public ApplicationOptions(int Version)
		{
			this.Version = Version;
		}
	}
}
