/*
 * Ticker run states; Stopped is 0, the default value of the enum.
 */
namespace lannevik.Threads
{
    public enum TickerStates
    {
        Stopped = 0,
        Ticking = 1,
        StoppSignaled = 2,
        TickingButPaused = 3
    }
}
