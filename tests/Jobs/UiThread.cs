
namespace Dranerel.Tests.Jobs;

/// <summary>
/// A Windows Forms thread with its own message loop, as the program's UI thread has. Screens and
/// their async handlers run on it, so their awaits come back to it as they do in the program.
/// </summary>
internal static class UiThread
{
    private static readonly Lazy<SynchronizationContext> Context = new(Start);

    private static SynchronizationContext Start()
    {
        var ready = new TaskCompletionSource<SynchronizationContext>();
        var thread = new Thread(() =>
        {
            var context = new WindowsFormsSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            ready.SetResult(context);
            Application.Run();
        }) { IsBackground = true, Name = "UI" };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        return ready.Task.Result;
    }

    public static Task<T> RunAsync<T>(Func<Task<T>> work)
    {
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Context.Value.Post(async _ =>
        {
            try { done.SetResult(await work()); }
            catch (Exception e) { done.SetException(e); }
        }, null);
        return done.Task;
    }

    public static Task RunAsync(Func<Task> work) => RunAsync(async () => { await work(); return true; });

    public static Task<T> Run<T>(Func<T> work) => RunAsync(() => Task.FromResult(work()));
}
