/*
 * Builds a database-side system parameter model by copying the key, the string value and the value
 * type's name from a SystemParameter.
 */
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.DB.Models
{
    public class SystemParameterDbModel : SystemParameterModel
    {
        public SystemParameterDbModel(SystemParameter parameter)
        {
            ParameterKey = parameter.ParameterKey;
            ParameterStringValue = parameter.StringValue;
            ParameterTypeName = parameter.ParameterValueType.Name;
        }
    }
}
