// The program keeps its services (App), settings and session in static state, so test classes run one
// after another, never side by side.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
