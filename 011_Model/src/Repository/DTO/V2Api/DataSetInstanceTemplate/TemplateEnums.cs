namespace CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate
{
    /// <summary>
    /// Kinds of template child action (root scripts), as ChildActionTypeId holds them: 101 password change, 102 login, 103 form finder exception, 104 joined domain
    /// </summary>
    public enum ChildActionType
    {
        AutotypeString = 100
    }

    /// <summary>
    /// The data elements of a desktop template, as a template element instance's DataElementId holds them
    /// </summary>
    public enum TemplateElementType
    {
        CredentialsRequired = 126,
        ExecutableName = 131,
        CommandLineArguments = 132,
        AllowOsLaunch = 133
    }
}
