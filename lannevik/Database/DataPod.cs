using System;

namespace lannevik.Database
{
   /// <summary>
   /// Typed table wrapper that owns its connector. The connection is opened, and the table is
   /// created and flushed on first use.
   /// </summary>
   public class DataPod<T> : DataTie<T>, IDisposable
   {
      #region ● finalize/dispose

      private bool disposed;
      public DataPod(string DatabasePathFilename, string Tablename)
         : base(new SQLiteConnector(DatabasePathFilename), Tablename, true)
      {
         // The Actor built by the base constructor has opened the connector already.
         if (!this.TableExists)
         { this.CreateTable(); this.Flush(); }
      }
      /// <summary>
      /// Disposing twice does nothing. The actor is disposed before the connector it uses, and the
      /// connector is closed even when the actor's last commit fails.
      /// </summary>
      public void Dispose()
      {
         if (!this.disposed)
         {
            this.disposed = true;
            try
            {
               this.actor.Dispose();
            }
            finally
            {
               this.connector.Dispose(); 
            }
         }
      }
      #endregion
   }
}
