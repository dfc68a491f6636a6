using Xunit;

// The tests set process-wide state (environment variables, the registry location Mono reads, the
// machine registry of the distribution service's address): they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
