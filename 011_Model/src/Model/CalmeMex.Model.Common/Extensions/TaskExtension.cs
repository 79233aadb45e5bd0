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
    }
}
