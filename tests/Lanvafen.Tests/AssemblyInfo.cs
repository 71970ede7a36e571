using Xunit;

// The engine stand-in is one static scene: tests that drive it can't run side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
