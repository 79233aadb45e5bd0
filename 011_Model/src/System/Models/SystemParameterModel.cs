namespace CalmeMex.Model.Common.Models
{
#region Using Directives

using System;

#endregion

/// <summary>
/// System Parameter Model
/// </summary>
public class SystemParameterModel
{
    #region Instance Properties

    /// <summary>
    /// Gets or sets System parameter key.
    /// </summary>
    /// <value>
    /// The parameter key.
    /// </value>
    public string ParameterKey { get; set; }

    /// <summary>
    /// Gets or sets System parameter type.
    /// </summary>
    /// <value>
    /// The parameter type name.
    /// </value>
    public string ParameterTypeName { get; set; }

    /// <summary>
    /// Gets or sets System parameter value as string.
    /// </summary>
    /// <value>
    /// The parameter string value.
    /// </value>
    public string ParameterStringValue { get; set; }

    /// <summary>
    /// Gets or sets the start date.
    /// </summary>
    /// <value>
    /// The start date.
    /// </value>
    public DateTime? StartDate { get; set; }

    /// <summary>
    /// Gets the parameter value.
    /// </summary>
    /// <value>
    /// The parameter value.
    /// </value>
    public object ParameterValue
    {
        get
        {
            object returnValue = this.ParameterStringValue;
            switch (this.ParameterTypeName)
            {
                case "String":
                    returnValue = this.ParameterStringValue;
                    break;
                case "Real Number":
                    returnValue = decimal.Parse(this.ParameterStringValue);
                    break;
                case "Integer":
                    returnValue = int.Parse(this.ParameterStringValue);
                    break;
                case "Date Time":
                    returnValue = DateTime.Parse(this.ParameterStringValue);
                    break;
                case "Boolean":
                    if (this.ParameterStringValue == "0")
					{
						returnValue = false;
					}
					else if (this.ParameterStringValue == "1")
					{
						returnValue = true;
					}
					else
					{
						returnValue = bool.Parse(this.ParameterStringValue);
					}
                    

                    break;
            }

            return returnValue;
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Returns a <see cref="System.String" /> that represents this instance.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
        return this.ParameterStringValue;
    }
    #endregion
}
}
