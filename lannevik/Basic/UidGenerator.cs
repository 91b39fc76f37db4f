/*
 * Builds ID strings by joining a counter, the current time, a process-id hash and a hardware hash.
 * A one-slot semaphore makes each call update the shared counter and builder alone. The builder's
 * Clone is what callers receive.
 */
using System;
using System.Threading;
using lannevik.Crypt;
using lannevik.Types;

namespace lannevik.Basic
{
	using Text = lannevik.Types.Text;
  //////////////////////////////////////////////////////////////////////////////
  // ID Generation

  public static class UidGenerator
  {
    public static Text Next { get {
      semaphore.WaitOne();
      counter++;
      builder.Clear();
      // X8 pads to at least eight hex digits; the time's binary long can take up to sixteen.
      builder.Append(counter.ToString("X8"));
      builder.Append(DateTime.Now.ToBinary().ToString("X8"));
      builder.Append(process_hash);
      builder.Append(hardware_hash);
      var return_value = builder.Clone();
      semaphore.Release();
      return return_value;
    } }
    
    private static Text builder = new Text();
    private static string hardware_hash = Hashing.GetHardwareHash();
    private static string process_hash = Hashing.GetHashString(System.Diagnostics.Process.GetCurrentProcess().Id);
    /// <summary>
    /// The counter starts at a random value rather than zero.
    /// </summary>
    private static int counter = (new Random()).Next();
    private static Semaphore semaphore = new Semaphore(1, 1);
  }
}
