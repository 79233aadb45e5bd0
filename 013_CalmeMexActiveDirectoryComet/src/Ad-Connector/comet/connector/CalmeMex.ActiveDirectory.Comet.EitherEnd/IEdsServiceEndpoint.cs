/*
 * Declares asynchronous endpoint operations to reload configuration, start or check a full sync,
 * and validate configuration.
 */
using System;
using System.Threading.Tasks;
using CalmeMex.Model.Common.AdcApi;

namespace CalmeMex.ActiveDirectory.Comet.EitherEnd;

public interface IEdsServiceEndpoint
{
    Task ReloadConfiguration(int cloudDirectoryId);

    Task<DateTime> StartFullSync(int cloudDirectoryId);

    Task<ActiveDirectoryConnectorStatus> CanStartFullSync(int payload);

    /// <summary>
    /// Unlike the other members, this takes no directory id.
    /// </summary>
    Task<EntraConfiguration> IsEntraConfigurationValid();
}
