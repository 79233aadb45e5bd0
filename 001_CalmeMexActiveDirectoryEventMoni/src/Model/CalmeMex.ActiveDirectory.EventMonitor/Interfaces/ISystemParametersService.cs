/*
 * Declares reading all system parameters and adding or updating one, with a boolean reporting the
 * outcome.
 */
using System.Collections.Generic;
using CalmeMex.ActiveDirectory.EventMonitor.Data;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace CalmeMex.ActiveDirectory.EventMonitor.Interfaces
{
    public interface ISystemParametersService
    {
        List<SystemConfig> GetAllSystemParameters();

        bool AddOrUpdateSystemParameter(SystemConfig config);
    }
}
