/*
 * Asynchronous service calls keyed by account directory id; StartFullSync yields a DateTime.
 */
using System;
using System.Threading.Tasks;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public interface IAdcServiceEndpoint {
        Task ReloadConfiguration(int accountDirectoryId);
        Task<DateTime> StartFullSync(int accountDirectoryId);
    }
}
