/*
 * Pairs data set models with data set instance template models in one response; neither list is
 * initialised here, so either may be null.
 */
using System.Collections.Generic;
using CalmeMex.Model.Common.Models;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;

namespace CalmeMex.Model.Common.V3Api.DataSet
{
    public class AccountDataSetsAndTemplatesResponse
    {
        public List<DataSetModel> DataSets { get; set; }
        public List<DataSetInstanceTemplateModel> DataSetInstanceTemplates { get; set; }
    }
}
