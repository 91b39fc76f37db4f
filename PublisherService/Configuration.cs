/*
 * Holds the port the publisher listens on; zero means no port chosen.
 */
using lannevik.Framework;
using lannevik.Sys;


namespace PublisherService
{
	public class Configuration
	{
		public int ServicePort = 0;
	}
}
