using Xunit;

// The game keeps its state in statics (the engine stand-in, Model, G): tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
