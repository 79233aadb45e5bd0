using System;
using System.DirectoryServices;
using System.Linq;
using CalmeMex.ActiveDirectory.Dto;
using CalmeMex.Logging;

namespace CalmeMex.ActiveDirectory
{
    /// <summary>
    /// Makes the DTO of an OU, security group or user from its directory entry; null for other objects
    /// </summary>
    public static class AdObjectDtoFactory
    {
        private const int AccountDisabledFlag = 0x0002;

        public static AdObjectDto CreateFrom(DirectoryEntry entry, ILogger logger)
        {
            AdObjectDto dto;
            switch (DesktopAdFuncs.GetSimpleObjectType(entry))
            {
                case AdSimpleObjectType.OU:
                    dto = new AdOuDto();
                    break;
                case AdSimpleObjectType.SecurityGroup:
                    dto = new AdGroupDto();
                    break;
                case AdSimpleObjectType.User:
                    dto = CreateUser(entry, logger);
                    break;
                default:
                    return null;
            }

            dto.Guid = Decoded(entry, "objectGUID", logger);
            dto.ObjectSid = Decoded(entry, "objectSid", logger);
            dto.DistinguishedName = AdProperties.DN(entry);
            dto.Name = AdProperties.Text(entry, "name") ?? AdProperties.Text(entry, "cn");
            dto.IsDeleted = string.Equals(AdProperties.Text(entry, "isDeleted"), "TRUE", StringComparison.OrdinalIgnoreCase);
            dto.Enabled = !(dto is AdUserDto user) || (user.UserAccountControl & AccountDisabledFlag) == 0;
            dto.MemberOf = entry.Properties["memberOf"].Cast<object>().Select(o => o.ToString()).ToList();
            return dto;
        }

        private static AdUserDto CreateUser(DirectoryEntry entry, ILogger logger)
        {
            return new AdUserDto
            {
                FirstName = AdProperties.Text(entry, "givenName"),
                LastName = AdProperties.Text(entry, "sn"),
                DisplayName = AdProperties.Text(entry, "displayName"),
                UPN = AdProperties.UPN(entry),
                Email = AdProperties.Email(entry),
                TelephoneNumber = AdProperties.Text(entry, "telephoneNumber"),
                SamAccountName = AdProperties.SamAccountName(entry),
                PrimaryGroupId = AdProperties.Text(entry, "primaryGroupID"),
                UserAccountControl = AdProperties.UserAccountControlInteger(new DirectoryEntryWrapper(entry)),
                AccountExpires = AccountExpiry(Decoded(entry, "accountExpires", logger)),
            };
        }

        /// <summary>
        /// accountExpires is a file time; 0 and the largest value mean never
        /// </summary>
        private static DateTime AccountExpiry(string fileTime)
        {
            return long.TryParse(fileTime, out long value) && value > 0 && value < DateTime.MaxValue.ToFileTimeUtc()
                ? DateTime.FromFileTimeUtc(value)
                : DateTime.MaxValue;
        }

        private static string Decoded(DirectoryEntry entry, string attribute, ILogger logger)
        {
            return entry.Properties.Contains(attribute)
                ? new DecodedDirectoryAttribute(entry.Properties[attribute], logger).DecodedValue.FirstOrDefault()
                : null;
        }
    }
}
