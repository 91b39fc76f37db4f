/*
 * One global stopwatch for rough timing. Start clears the marks and restarts the watch, Mark
 * records a labelled line with the elapsed time, and Stop halts it and records a final mark.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace lannevik.Types
{
  public static class RuntimeWatch
  {
    private static Stopwatch sw = new Stopwatch();
    public static List<string> Marks = new List<string>();
    public static void Start(string Text = "")
    {
      Marks.Clear();
      sw.Restart();
    }
    public static string Stop(string Text = "")
    {
      sw.Stop();
      Mark(Text);
      return ToString();
    }
    public static string Mark(string Text = "")
    {
      var output = "RuntimeWatch Mark: " + ToString() + " " + Text;
      Marks.Add(output);
      return output;
    }
    public static string ToString()
    {
      // Truncates to whole seconds, e.g. 2.9 s gives "2".
      return ((long) sw.Elapsed.TotalSeconds).ToString();
    }
    public static string GetElapsed(string Text = "")
    {
      return ToString();
    }
    public static string Elapsed { get { return ToString(); } }
  }
}
