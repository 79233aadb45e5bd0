using CalmeMex.ActiveDirectory.Connector.Host.DataSetDefinition;
using CalmeMex.ActiveDirectory.Connector.Host.PersistentData;
using CalmeMex.ActiveDirectory.Interface;
using CalmeMex.ActiveDirectory.Network;
using CalmeMex.Logging;
using CalmeMex.Model.Common.Models;
using System.DirectoryServices;
using System.Web;

namespace CalmeMex.ActiveDirectory.Connector.Host
{
    /// <summary>
    /// Helper methods for calculating DataSetInstances
    /// </summary>
    public static class DataSetInstanceHelper
    {
    }
}
