namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// The simpler index for the root object types within the tree
    /// </summary>
    public enum AdSimpleObjectType
    {
        Unused = 0,
        OU = 1,
        SecurityGroup = 2,
        NonSecurityGroup = 3,
        User = 4
    }
}
