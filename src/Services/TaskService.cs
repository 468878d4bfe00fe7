/*
 * Lets concurrent callers share async work by key: a caller whose key already has a running task
 * gets that same task instead of starting new work. One semaphore guards the shared dictionary of
 * tasks. The overloads without a result wrap the work so it returns a placeholder object, so every
 * path goes through the generic StartService.
 */
using System.Runtime.CompilerServices;
using IxdaLix.Extensions;

namespace IxdaLix.Services;

public static class TaskService
{

    public enum TaskType
    {
        DEFAULT,
        GPS,
        FLIGHT_LEG,
        FLIGHTS,
        EARLYBIRD_TRAVELS,
        OFFERS,
        LOGIN,
        UPDATE_ACCESS_TOKEN,
        IATA,
    }
    /// <summary>
    /// Capacity 1, so only one caller at a time reads or changes _runningServices.
    /// </summary>
    private static readonly SemaphoreSlim _serviceSemaphore = new SemaphoreSlim(1, 1);
    private static readonly Dictionary<string, Task> _runningServices = new();
    public static Task StartService(TaskType type, Func<Task> func)
    {
        return StartService(type.ToString(), func);
    }
    public static Task StartService(string key, Func<Task> func)
    {
        // The wrapper's placeholder object lets work with no result be stored and awaited through
        // the same generic path.
        return StartService(key, new Func<Task<object>>(async () =>
        {
            await func();
            return new object();
        }));
    }

    public static Task<TResult?> StartService<TResult>(TaskType type, Func<Task<TResult?>> func)
    {
        return StartService(type.ToString(), func);
    }

    /// <summary>
    /// Throws ArgumentNullException for an empty key or a null func. Lookup and start happen under
    /// the semaphore, so two callers cannot both start work for one key. Entries are never removed;
    /// one is replaced only when TaskIsRunning reports that the old task is no longer running.
    /// </summary>
    public static async Task<TResult?> StartService<TResult>(string key, Func<Task<TResult?>> func)
    {
        if (string.IsNullOrEmpty(key))
            throw new ArgumentNullException(nameof(key));

        if (func == null)
            throw new ArgumentNullException(nameof(func));

        await _serviceSemaphore.WaitAsync();
        Task task;
        try
        {
            _runningServices.TryGetValue(key, out task);
            if (task == null || !task.TaskIsRunning())
            {
                // func() is called while the semaphore is held, so the synchronous part of the
                // work runs before other callers can get in.
                _runningServices[key] = task = func();
            }
        }
        finally
        {
            _serviceSemaphore.Release();
        }

        // Awaited after the semaphore is released, so a long task does not block other keys; a
        // caller that joined a running task receives that task's result.
        return await (Task<TResult?>)task;
    }
}
