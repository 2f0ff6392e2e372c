// The tests share one engine world (stubs/UnityEngine's World), so they run one at a time.
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
