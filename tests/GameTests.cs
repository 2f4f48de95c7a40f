using Xunit;

// The engine's state is static, like the scripts' own statics, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
