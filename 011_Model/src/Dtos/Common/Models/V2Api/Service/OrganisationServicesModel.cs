/*
 * Holds two lists: the account services subscribed to and the services available.
 */
using CalmeMex.Model.Common.Models;
using System.Collections.Generic;

namespace CalmeMex.Model.Common.V2Api.Service
{
    public class OrganisationServicesModel
    {
        public List<AccountServiceModel> SubscribedServices { get; set; }
        public List<ServiceModel> AvailableServices { get; set; }
    }
}
