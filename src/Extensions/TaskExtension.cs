using IxdaLix.AppAnalytics;

namespace IxdaLix.Extensions
{
    /// <summary>
    /// Fire-and-forget helpers for tasks started without being awaited.
    /// </summary>
    public static class TaskExtension
    {
        /// <summary>
        /// Awaits the task on the caller's context and catches what it throws. The handler, when
        /// given, gets the exception (on the caller's context, so it may set bound properties);
        /// without one the exception is sent to crash reporting unless triggerException is false.
        /// The returned task never faults.
        /// </summary>
        public static async Task RunForget(this Task task, Action<Exception> onException = null, bool triggerException = true)
        {
            try
            {
                await task;
            }
            catch (Exception ex)
            {
                if (onException != null)
                {
                    onException(ex);
                }
                else if (triggerException)
                {
                    try
                    {
                        AppCenterDebug.AppCenterCrashReport(nameof(TaskExtension), nameof(RunForget), ex);
                    }
                    catch (Exception reportException)
                    {
                        System.Diagnostics.Debug.WriteLine($"{nameof(RunForget)}: {ex} (report failed: {reportException.Message})");
                    }
                }
            }
        }

        /// <summary>
        /// True while the task has neither finished, faulted nor been cancelled.
        /// </summary>
        public static bool TaskIsRunning(this Task task)
        {
            return task != null && !task.IsCompleted;
        }
    }
}
