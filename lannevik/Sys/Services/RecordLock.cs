/*
 * Two small holders for service code: RecordLock pairs a record id with its lock state, and
 * ConnectionParameter holds a connection's name, IP address and port. Each ToString joins its
 * fields in that order for display.
 */
using System;

namespace lannevik.Sys.Services
{
  [Serializable]
  public class RecordLock
  {
    public RecordId record_id;
    public LockState lock_state;

    public RecordLock(RecordId RecordId, LockState LockState)
    {
      record_id = RecordId;
      lock_state = LockState;
    }

    public override string ToString()
    {
      // Gives the record id and lock state joined by an arrow.
      return record_id.ToString() + "→" + lock_state.ToString();
    }
  }

  //
  //  ConnectionParameter
  //
  public class ConnectionParameter
  {
    public string ConnectionName = null!;
    public string IpAddress = null!;
    public int Port;

    public ConnectionParameter(string ConnectionName, string IpAddress, int Port)
    {
      this.ConnectionName = ConnectionName;
      this.IpAddress = IpAddress;
      this.Port = Port;
    }

    public override string ToString()
    {
      // The result has the form name:address:port.
      return ConnectionName + ":" + IpAddress + ":" + Port.ToString();
    }
  }
}
