using Xunit;

// The engine stand-in keeps one frame loop, clock and set of live objects per process, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
