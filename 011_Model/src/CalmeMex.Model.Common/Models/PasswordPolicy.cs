/*
 * Holds the character rules and expiry settings for passwords, with defaults filled in by the
 * parameterless constructor. Every rule property except PasswordPolicyId stores into a private
 * field through the inherited SetField, passing its own property name. ToString turns the rules
 * into a readable multi-line summary. CopyFrom and the copy constructor duplicate the rules of
 * another policy. CompareTo orders policies field by field, so two policies with the same rules
 * compare equal whatever their ids.
 */
using System;

namespace CalmeMex.Model.Common.Models
{
    public class PasswordPolicy : NotifyPropertyChangedBase, IComparable<PasswordPolicy>
    {
        private int _minimumNumberCharacters;
        private int _maximumNumberCharacters;
        private bool _requireUppercaseAlphabetic;
        private bool _requireLowercaseAlphabetic;
        private bool _requireNumeric;
        private bool _requireSpecial;
        private string _premittedSpecialCharacters;
        private bool _hasExpiry;
        private int _expiryPeriodDays;

        /// <summary>
        /// Not set through SetField, and never copied or compared, so it identifies a policy
        /// without taking part in its rules.
        /// </summary>
        public int PasswordPolicyId { get; set; }

        public int MinimumNumberCharacters
        {
            get { return _minimumNumberCharacters; }
            set { SetField(ref _minimumNumberCharacters, value, "MinimumNumberCharacters"); }
        }

        public int MaximumNumberCharacters
        {
            get { return _maximumNumberCharacters; }
            set { SetField(ref _maximumNumberCharacters, value, "MaximumNumberCharacters"); }
        }

        public bool RequireUppercaseAlphabetic
        {
            get { return _requireUppercaseAlphabetic; }
            set { SetField(ref _requireUppercaseAlphabetic, value, "RequireUppercaseAlphabetic"); }
        }

        public bool RequireLowercaseAlphabetic
        {
            get { return _requireLowercaseAlphabetic; }
            set { SetField(ref _requireLowercaseAlphabetic, value, "RequireLowercaseAlphabetic"); }
        }

        public bool RequireNumeric
        {
            get { return _requireNumeric; }
            set { SetField(ref _requireNumeric, value, "RequireNumeric"); }
        }

        public bool RequireSpecial
        {
            get { return _requireSpecial; }
            set { SetField(ref _requireSpecial, value, "RequireSpecial"); }
        }

        public string PermittedSpecialCharacters
        {
            get { return _premittedSpecialCharacters; }
            set { SetField(ref _premittedSpecialCharacters, value, "PermittedSpecialCharacters"); }
        }

        public bool HasExpiry
        {
            get { return _hasExpiry; }
            set { SetField(ref _hasExpiry, value, "HasExpiry"); }
        }

        public int ExpiryPeriodyDays
        {
            get { return _expiryPeriodDays; }
            set { SetField(ref _expiryPeriodDays, value, "ExpiryPeriodyDays"); }
        }

        /// <summary>
        /// HasExpiry and ExpiryPeriodyDays stay at false and 0, so a new policy needs 12 to 32
        /// characters, all four character kinds and no expiry.
        /// </summary>
        public PasswordPolicy()
        {
            MinimumNumberCharacters = 12;
            MaximumNumberCharacters = 32;
            RequireLowercaseAlphabetic = true;
            RequireNumeric = true;
            RequireSpecial = true;
            RequireUppercaseAlphabetic = true;
            PermittedSpecialCharacters = "!\"£$%^&*()_+-=@~#';:?/\\><,.|";
        }

        public override string ToString()
        {
            // The {2} placeholder enters the format only when RequireSpecial is true; otherwise
            // string.Format ignores the third argument. With the defaults the text gives 12 and
            // 32, then the lower case, upper case, number and special-character lines, each after
            // a CRLF. Expiry is not described.
            return string.Format("Minimum Number Characters: {0}\r\nMaximum Number Characters: {1}"
                + (RequireLowercaseAlphabetic ? "\r\nAt least one lower case letter" : "")
                + (RequireUppercaseAlphabetic ? "\r\nAt least one upper case letter" : "")
                + (RequireNumeric ? "\r\nAt least one number" : "")
                + (RequireSpecial ? "\r\nAt least one of '{2}'" : "")
                , MinimumNumberCharacters
                , MaximumNumberCharacters
                , PermittedSpecialCharacters);
        }

        /// <summary>
        /// The parameterless constructor does not run, so a null argument leaves every rule at its
        /// type default: 0 lengths, false flags and a null character list.
        /// </summary>
        public PasswordPolicy(PasswordPolicy copyFrom)
        {
            CopyFrom(copyFrom);
        }

        public void CopyFrom(PasswordPolicy copyFrom)
        {
            // A null source changes nothing. PasswordPolicyId is never copied, so the target keeps
            // its own id.
            if (copyFrom == null)
                return;

            MaximumNumberCharacters = copyFrom.MaximumNumberCharacters;
            MinimumNumberCharacters = copyFrom.MinimumNumberCharacters;
            PermittedSpecialCharacters = copyFrom.PermittedSpecialCharacters;
            RequireLowercaseAlphabetic = copyFrom.RequireLowercaseAlphabetic;
            RequireNumeric = copyFrom.RequireNumeric;
            RequireSpecial = copyFrom.RequireSpecial;
            RequireUppercaseAlphabetic = copyFrom.RequireUppercaseAlphabetic;
            HasExpiry = copyFrom.HasExpiry;
            ExpiryPeriodyDays = copyFrom.ExpiryPeriodyDays;
        }

        public int CompareTo(PasswordPolicy other)
        {
            // Maximum length decides first, then minimum length, then an ordinal compare of the
            // special characters, then each flag with false before true, then expiry days and
            // HasExpiry. For example, a 12 to 32 policy sorts before an 8 to 40 policy because 32
            // is below 40, although its minimum is larger.
            int result = MaximumNumberCharacters.CompareTo(other.MaximumNumberCharacters);
            if (result == 0) result = MinimumNumberCharacters.CompareTo(other.MinimumNumberCharacters);
            if (result == 0) result = string.CompareOrdinal(PermittedSpecialCharacters, other.PermittedSpecialCharacters);
            if (result == 0) result = RequireLowercaseAlphabetic.CompareTo(other.RequireLowercaseAlphabetic);
            if (result == 0) result = RequireNumeric.CompareTo(other.RequireNumeric);
            if (result == 0) result = RequireSpecial.CompareTo(other.RequireSpecial);
            if (result == 0) result = RequireUppercaseAlphabetic.CompareTo(other.RequireUppercaseAlphabetic);
            if (result == 0) result = ExpiryPeriodyDays.CompareTo(other.ExpiryPeriodyDays);
            if (result == 0) result = HasExpiry.CompareTo(other.HasExpiry);
            return result;
        }
    }
}
