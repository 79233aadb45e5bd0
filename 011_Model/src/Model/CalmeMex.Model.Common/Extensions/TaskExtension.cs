using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;

namespace CalmeMex.Model.Common.Extensions
{
    [ExcludeFromCodeCoverage]
    public static class TaskExtension
    {
        public static readonly Task CompletedTask = Task.FromResult<bool>(false);

        public static void Forget(this Task task)
        {
            task.ConfigureAwait(false); 
        }

        /// <summary>
        /// The task itself when it ends within the timeout, else a TimeoutException
        /// </summary>
        public static async Task TimeoutAfter(this Task task, TimeSpan timeout)
        {
            if (await Task.WhenAny(task, Task.Delay(timeout)).ConfigureAwait(false) != task)
                throw new TimeoutException();
            await task.ConfigureAwait(false);
        }

        /// <summary>
        /// The task's result when it ends within the timeout, else a TimeoutException
        /// </summary>
        public static async Task<T> TimeoutAfter<T>(this Task<T> task, TimeSpan timeout)
        {
            await ((Task)task).TimeoutAfter(timeout).ConfigureAwait(false);
            return await task.ConfigureAwait(false);
        }
    }
}
