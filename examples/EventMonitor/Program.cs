using System;
using System.Collections.Generic;
using System.Configuration;
using System.DirectoryServices.Protocols;
using System.Linq;
using System.Threading;
using CalmeMex.ActiveDirectory.EventMonitor;
using CalmeMex.ActiveDirectory.EventMonitor.Business;
using CalmeMex.ActiveDirectory.EventMonitor.Model;

namespace EventMonitorExample
{
    /// <summary>
    /// Does the part of 001's shell: the full scan of the domain into the monitor's database, then the change notification wired to the
    /// interpreter, whose events are printed until Ctrl+C. The domain and the account are the System.DirectoryServices stand-ins' settings
    /// (App.config appSettings DirectoryServices.*, or DIRECTORYSERVICES_*); the database is set in App.config (entityFramework).
    ///   EventMonitor.exe [DN of a container the events are wanted for]   (stored as an inclusive filter, unless the database has it)
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            var settings = new DomainConnectionSettings
            {
                Domain = Setting("Domain"),
                Username = Setting("Username"),
                Password = Setting("Password")
            };
            settings.Server = settings.Domain;

            var filterService = new FilterService();
            if (args.Length > 0 && !filterService.GetAllFilters().Any(f => f.FilterExpression == args[0]))
                filterService.Add(new ActiveDirectoryFilter { FilterExpression = args[0], IsInclusive = true });
            foreach (ActiveDirectoryFilter filter in filterService.GetAllFilters())
                Console.WriteLine($"Filter ({(filter.IsInclusive ? "inclusive" : "exclusive")}): {filter.FilterExpression}");

            var adService = new ActiveDirectoryService(settings);
            DirectoryStructure structure = adService.FetchDirectoryStructure(settings, out List<string> duplicateUPNs);
            Console.WriteLine($"Full scan of {settings.GetDomainDn()}: {structure.OrganizationalUnits.Count} OUs, {structure.Workgroups.Count} groups, "
                              + $"{structure.Users.Count} users stored ({duplicateUPNs.Count} duplicate UPNs)");

            var interpreter = new EventInterpreterService(new UserLocalDbService(), adService, new WorkgroupService(), new OrganizationalUnitService(),
                filterService, settings);
            interpreter.UserCreatedOrUpdatedEvent += (s, e) => Print("UserCreatedOrUpdated", e.NewUser.DistinguishedName, $"UPN {e.NewUser.UPN}, enabled {e.NewUser.Enabled}");
            interpreter.WorkgroupModifiedEvent += (s, e) => Print("WorkgroupModified", e.Workgroup.DistinguishedName,
                $"{e.Workgroup.UserMemberGuids.Count} users, {e.Workgroup.GroupMemberGuids.Count} groups");
            interpreter.UserDeletedEvent += (s, e) => Print("UserDeleted", e.UserThatWasDeleted.DistinguishedName, $"UPN {e.UserThatWasDeleted.UPN}");
            interpreter.WorkgroupDeletedEvent += (s, e) => Print("WorkgroupDeleted", e.WorkgroupThatWasDeleted.DistinguishedName, "");
            interpreter.OrganizationalUnitAddedEvent += (s, e) => Print("OrganizationalUnitAdded", e.AddedOrganizationalUnit.DistinguishedName,
                "in " + (e.AddedOrganizationalUnit.Owner?.Name ?? "the domain"));
            interpreter.OrganizationalUnitDeletedEvent += (s, e) => Print("OrganizationalUnitDeleted", e.DeletedOrganizationalUnit.DistinguishedName, "");

            using (var monitor = new ChangeMonitor(new LdapConnection(new LdapDirectoryIdentifier(settings.Server), settings.GetNetworkCredentials())))
            {
                if (!monitor.TestLdapConnection())
                {
                    Console.Error.WriteLine($"Cannot bind to {settings.Server} as {settings.Username}");
                    return 1;
                }
                monitor.ObjectChanged += (s, e) => interpreter.InterpretEvent(new SearchResultEntryFacade(e.Result));
                monitor.RegisterForNotifications(settings.GetDomainDn(), SearchScope.Subtree);
                Console.WriteLine("Listening for changes (Ctrl+C ends)");

                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
                monitor.StopListeningToActiveDirectory();
            }
            return 0;
        }

        private static void Print(string name, string distinguishedName, string details)
        {
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {name}: {distinguishedName} {details}".TrimEnd());
        }

        /// <summary>
        /// A setting of the System.DirectoryServices stand-ins: DIRECTORYSERVICES_NAME, else appSettings DirectoryServices.Name
        /// </summary>
        private static string Setting(string name)
        {
            string value = Environment.GetEnvironmentVariable("DIRECTORYSERVICES_" + name.ToUpperInvariant());
            return string.IsNullOrEmpty(value) ? ConfigurationManager.AppSettings["DirectoryServices." + name] : value;
        }
    }
}
