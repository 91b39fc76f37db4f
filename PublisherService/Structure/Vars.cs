using lannevik.Sys;

namespace PublisherService.Structure
{
    /// <summary>
    /// Only for internal use. Provides all global Vars as public static. Should not be used from other assemblies!
    /// </summary>
    static class Vars
	{
		/// <summary>
		/// A single shared instance: Start writes the chosen port here and OnResume reads it back.
		/// </summary>
		public static Configuration config = new Configuration();
	}
}
