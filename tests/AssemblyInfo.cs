using Xunit;

// The parts' forms and message boxes share one display: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
