using Xunit;

// The game is full of statics: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
