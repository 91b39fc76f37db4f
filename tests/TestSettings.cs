using Xunit;

// The library keeps process-wide state (the settings store, the program's log, Windows Forms'
// message loop), so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
