/*
 * Runs a callback over and over on a background thread, sleeping Interval between calls, and
 * supports pausing, a stop signal, or a stop with a bounded wait. The state field is the only link
 * between callers and the thread: Start, the Stop overloads and the Paused setter write it, and
 * TickTick reads it each cycle to decide whether to fire and whether to go on. When a Control is
 * given, calls run on that control's thread through Invoke, and the loop ends once the control is
 * disposed.
 */
using lannevik.Framework;
using lannevik.Sys.Log;
using System;
using System.Threading;
using System.Windows.Forms;

namespace lannevik.Threads
{
  public class Ticker
  {
    public event EventHandler<TickerEventArgs> TickerCallback;

    /// <summary>
    /// Callers write this and the thread reads it without locking; TickTick sets Stopped when its
    /// loop ends.
    /// </summary>
    TickerStates state;
    /// <summary>
    /// Stays set after Stop() without a timeout, so Start will not create a second thread until
    /// Stop(Timeout) clears it.
    /// </summary>
    Thread ticker;

    public string TickerName = "Ticker";

    public Ticker( EventHandler<TickerEventArgs> Ticker, Control InvokeOn, bool StartImmediately, string ThreadName )
    {
      TickerCallback += Ticker;
      this.InvokeOn = InvokeOn;
      Interval = 500;

      TickerName = ThreadName;
      if( TickerName == "SuspenderActuator" )
        LOG.TrackLine();

      Logger.Write(MsgLogLevel.Info, "Ticker", "Created " + TickerName); 
      if( StartImmediately )
        Start();
    }

    public Ticker( EventHandler<TickerEventArgs> Ticker, Control InvokeOn, string ThreadName ) : this( Ticker, InvokeOn, true, ThreadName )
    {
    }

    public void Start()
    {
      if( ticker != null )
        return;
      ticker = new Thread( TickTick );
      // Set before the thread starts so that its first loop check already sees Ticking.
      state = TickerStates.Ticking;
      ticker.Start();
      Logger.Write( MsgLogLevel.Info, "Ticker", "Started " + TickerName );
      state = TickerStates.Ticking;
      Paused = false;
    }


    public void Stop()
    {
      if( ticker == null )
        return;
      if( state == TickerStates.Stopped )
        return;
      // Only signals; the thread sees it at its next loop check, after its current sleep ends.
      state = TickerStates.StoppSignaled;
    }

    public void Stop( int Timeout )
    {
      if( TickerName == "SuspenderActuator" )
        LOG.TrackLine();

      if( ticker == null )
        return;
      if( state == TickerStates.Stopped )
        return;
      Logger.Write( MsgLogLevel.Info, "Ticker", "StopSignaled " + TickerName );
      state = TickerStates.StoppSignaled;
      // If the wait reports that the thread has not ended within Timeout, it is killed; either way
      // the field is cleared so Start can run again.
      if( !ThreadHandling.WaitTimeToEnd( ticker, Timeout ) )
      {
        ThreadHandling.Kill( ticker );
        Logger.Write( MsgLogLevel.Info, "Ticker", "Killed " + TickerName );
      }
      ticker = null;
    }

    public bool Paused
    {
      get
      {
        return state == TickerStates.TickingButPaused;
      }

      set
      {
        // States not above StoppSignaled in enum order are left unchanged, so pausing cannot
        // revive a stopping or stopped ticker.
        if( state <= TickerStates.StoppSignaled )
          return;
        if( value && state == TickerStates.Ticking )
          state = TickerStates.TickingButPaused;
        if( !value && state == TickerStates.TickingButPaused )
          state = TickerStates.Ticking;
      }
    }

    private void TickTick()
    {
      bool ticking = true;
      int cycle = 0;
      while( ticking )
      {
        // Read at the top of the pass, so after a stop signal the pass still finishes: the
        // callback is skipped and one more sleep runs before the loop ends.
        ticking = state == TickerStates.Ticking || state == TickerStates.TickingButPaused;
        var tick = new TickerEventArgs( cycle );
        try
        {
          if( InvokeOn != null )
            if( InvokeOn.Disposing || InvokeOn.IsDisposed )
            {
              ticking = false;
              continue;
            }

          // While paused the loop keeps sleeping and cycle keeps counting, so after resuming the
          // cycle number has skipped ahead.
          if( (state == TickerStates.Ticking) && (TickerCallback != null) )
          {
            if( (InvokeOn != null) )
              if( InvokeOn.InvokeRequired )
                try
                {
                  // Blocks this thread until the callback has run on the control's thread.
                  InvokeOn.Invoke( TickerCallback, this, tick );
                }
                catch( ObjectDisposedException )
                {
                  ticking = false;
                }
              else
                TickerCallback( this, tick );
            else
              TickerCallback( this, tick );
          }
        }
        catch( Exception )
        {
        }
        cycle ++;
        try
        {
          ThreadHandling.Sleep( Interval );
        }
        catch( Exception )
        {
          ticking = false;
          continue;
        }
      }
      state = TickerStates.Stopped;
      Logger.Write( MsgLogLevel.Info, "Ticker", "Stopped " + TickerName );
    }

    /// <summary>
    /// Read before each sleep, so a change takes effect from the next cycle.
    /// </summary>
    public int Interval { get; set; }
    public Control InvokeOn { get; set; }
  }
}
