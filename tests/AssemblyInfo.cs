using Xunit;

// The tests block on card stand-ins and refresh events; run one at a time so their waits don't
// starve the thread pool that the clients' connects complete on.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
