// The Unity stand-in keeps the scene, time and registries in static state, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
