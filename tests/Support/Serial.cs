using Xunit;

// The programs share one registry and one database server: run the tests one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
