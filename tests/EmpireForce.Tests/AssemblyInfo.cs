using Xunit;

// The engine stand-in and the game keep static state: tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
