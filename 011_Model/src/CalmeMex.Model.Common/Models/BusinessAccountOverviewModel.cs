/*
 * Wraps a list of business account report lines.
 */
using System.Collections.Generic;

namespace CalmeMex.Model.Common.Models
{
    public class BusinessAccountOverviewModel
    {
        public BusinessAccountOverviewModel() {
            Lines = new List<BusinessAccountReportLineModel>();
        }
        /// <summary>
        /// The private setter keeps the constructor's list in place, so callers fill it by adding
        /// items.
        /// </summary>
        public List<BusinessAccountReportLineModel> Lines { get; private set; }
    }
}
