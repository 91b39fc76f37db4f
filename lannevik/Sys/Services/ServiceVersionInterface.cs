using System;

namespace lannevik.Sys.Services
{
    /// <summary>
    /// A published server names the oldest client interface version it still serves.
    /// </summary>
    public interface ServiceVersionInterface
    {
        Version GetMinSupportedInterfaceVersion();
    }
}
