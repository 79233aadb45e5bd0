/*
 * Lists three desktop logon kinds with the explicit values zero to two.
 */
namespace CalmeMex.Model.Common.Ldap
{
    public enum AdDesktopLogonType
    {
         Desktop = 0,
        Desktop2 = 1,
        Desktop3 = 2,
    }
}
