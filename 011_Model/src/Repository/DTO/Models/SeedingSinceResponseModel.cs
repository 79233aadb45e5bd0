/*
 * Groups five lists of reference data in one response. Four of the item types are nested here, so
 * inside this class their names hide same-named outer types. SettingTypeAreaModel is not nested
 * and resolves outside. The class never creates the lists, so each stays null until it is
 * assigned.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class SeedingSinceResponseModel
    {
        public List<AccountSettingTypeModel> AccountSettingTypes { get; set; }
        /// <summary>
        /// Inside this class this name resolves to the nested DataElementModel below, not the one
        /// in Common.Models.
        /// </summary>
        public List<DataElementModel> DataElements { get; set; }
        public List<DataSetModel> DataSets { get; set; }
        public List<PartySettingTypeModel> PartySettingTypes { get; set; }
        public List<SettingTypeAreaModel> SettingTypeAreas { get; set; }


        /// <summary>
        /// Account setting type with a code, a name and both an int and a text default, either of
        /// which may be unset, grouped by SettingTypeAreaId.
        /// </summary>
        public class AccountSettingTypeModel
        {
            public int AccountSettingTypeId { get; set; }
            public string Code { get; set; }
            public int? DefaultValueInt { get; set; }
            public string DefaultValueText { get; set; }
            public string Description { get; set; }
            public string Name { get; set; }
            public int SettingTypeAreaId { get; set; }
        }

        /// <summary>
        /// The base is written as Common.Models.DataElementModel because the bare name here would
        /// mean this class itself. The subclass adds DataSetId, IsHidden and IsRequired.
        /// </summary>
        public class DataElementModel : Common.Models.DataElementModel
        {
            public int DataSetId { get; set; }
            public bool IsHidden { get; set; }
            public bool IsRequired { get; set; }
        }

        /// <summary>
        /// Minimal data set entry with its id, its type id, a name and a description.
        /// </summary>
        public class DataSetModel
        {
            public int DataSetId { get; set; }
            public int DataSetTypeId { get; set; }
            public string Description { get; set; }            
            public string Name { get; set; }
        }

        /// <summary>
        /// Party setting type with the same shape as the account type above, keyed by
        /// PartySettingTypeId.
        /// </summary>
        public class PartySettingTypeModel
        {
            public string Code { get; set; }
            public int? DefaultValueInt { get; set; }
            public string DefaultValueText { get; set; }
            public string Description { get; set; }
            public string Name { get; set; }
            public int PartySettingTypeId { get; set; }
        } 
    }
}
