/*
 * Asynchronous contract that takes a batch of SyslogMessage entries and returns a bool.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd {
    public interface ISyslogEndpoint {
        Task<bool> WriteLogs(List<SyslogMessage> messages);
    }
}
