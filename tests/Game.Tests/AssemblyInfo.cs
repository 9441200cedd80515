using Xunit;

// The Unity stand-in's world, the framework's singletons and the IOC are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
