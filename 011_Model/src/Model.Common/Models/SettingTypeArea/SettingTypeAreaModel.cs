/*
 * Names and codes one settings area and holds its account settings; the constructor starts that
 * list empty so settings can be added at once.
 */
using System;
using System.Collections.Generic;
using CalmeMex.Model.Common.Models.Account;

namespace CalmeMex.Model.Common.Models
{
    public class SettingTypeAreaModel
    {
        public SettingTypeAreaModel()
        {
            this.AccountSettings = new List<AccountSettingModel>();
        }

        public int SettingTypeAreaId { get; set; }
        public String Name { get; set; }
        public String Description { get; set; }
        public String Code { get; set; }
        public List<AccountSettingModel> AccountSettings { get; set; }
    }
}
