using Xunit;

// The controls under test share one Windows Forms thread and one X display.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
