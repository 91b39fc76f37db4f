/*
 * Holds process-wide static state: the main form stored by Init, a shared lock helper, the
 * database handle and default server, font and exit settings.
 */
using System.Windows.Forms;

namespace lannevik.Framework
{
 public static class Handles
 {
     public static Form       MainForm; 

     public static void Init(Form Main) { MainForm = Main; }
     
     public static Threads.Locking Locking = new Threads.Locking(Credits.Name); 
     public static Database.Mongo2x MongoDB = null; 
     /// <summary>
     /// Read-only alias that stays null until MongoDB is assigned.
     /// </summary>
     public static Database.Mongo2x DB { get { return MongoDB; } }

     public static string ServernameOrIP = "127.0.0.1";      
     public static float     FontSize = 8.25f; 
     public static bool      HardExit      = false; 

     public static bool      IsService = false; 

     public static object    Options = null; 

 }
}
