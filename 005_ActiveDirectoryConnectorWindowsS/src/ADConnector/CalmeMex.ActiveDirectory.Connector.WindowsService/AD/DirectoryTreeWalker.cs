using CalmeMex.ActiveDirectory.ADC;
using CalmeMex.ActiveDirectory.Connector.WindowsService.Helpers;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory.Connector.WindowsService.AD
{
    /// <summary>
    /// Walks the domain's filtered trees with 006's DirectoryTreeVisitor and puts what it finds into the current batches:
    /// each OU and security group on its first visit, then the users (their memberships complete once the walk is done)
    /// </summary>
    public static class DirectoryTreeWalker
    {
        private static readonly ILogger _logger = new EnhancedDesktopLogger();

        public static void FullScanOfDomain(AdcSettings adcSettings)
        {
            var batch = ServiceContext.Current.Batch;
            using (var visitor = new DirectoryTreeVisitor(adcSettings.EscapeDistinguishedNames, _logger))
            {
                visitor.OnVisitOu += (sender, e) =>
                {
                    if (e.FirstVisit)
                        batch.AddToCurrentBatch(e.VisitedOu);
                };
                visitor.OnVisitGroup += (sender, e) =>
                {
                    if (e.FirstVisit)
                        batch.AddToCurrentBatch(e.VisitedGroup);
                };

                visitor.FullScanOfDomain(adcSettings.DomainName, adcSettings.FilterBaseDn, adcSettings.FilterQueryDns);

                foreach (var user in visitor.VisitedUsers.Values)
                {
                    batch.AddToCurrentBatch(user);
                }
                _logger.Info($"Full scan of {adcSettings.DomainName} found {visitor.VisitedUsers.Count} users.");
            }
        }
    }
}
