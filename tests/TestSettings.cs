using Xunit;

// The solver and the stand-in host keep static state that several test classes share.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
