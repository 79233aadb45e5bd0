/*
 * Request for a bulk directory user import. Its list starts empty, so users can be added without a
 * null check.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.V2Api
{
    public class ADBulkImportUsersRequestParameters : ADRequestParameters
    {
        public ADBulkImportUsersRequestParameters()
        {
            Users = new List<ActiveDirectoryUserImportModel>();
        }

        public List<ActiveDirectoryUserImportModel> Users { get; set; }
    }
}
