/*
 * Describes one launchable application as a template of settings (path, arguments, auto-type
 * expression, three delays, permissions, password policy and child actions) that bookmarks copy
 * from. CopyFrom builds a full copy, creating new child action objects and a new or updated
 * password policy. CompareTo acts as a field-by-field equality test rather than an ordering.
 * Equals, GetHashCode and ApplicationTemplateEqualityComparer all build on it, so templates can be
 * matched by content in lists and hashed collections.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Newtonsoft.Json;
using CalmeMex.Model.Common.Models;

namespace CalmeMex.Model.Common.DesktopClient
{
    using System;

    [Serializable]
    public class DesktopApplicationTemplate : NotifyPropertyChangedBase, System.IComparable<DesktopApplicationTemplate>
    {
        private string _applicationName;

        private string _description;
        private string _pathToApp;
        private string _autoTypeExpression;
        private string _commmandLineArgs;
        private PasswordPolicy _passwordPolicy;
        private int _permissions;
        private double _waitDelay;
        private double _launchDelay;
        private double _pageDelay;
        private int? _GroupPasswordId;

        public int DataSetInstanceTemplateId { get; set; }

        public bool IsSystemTemplate { get; set; }

        /// <summary>
        /// True for both the WebClient and WebClientLauncher type ids. Bookmarks use it to read
        /// command-line arguments from the template instead of their own.
        /// </summary>
        public bool IsWebTemplate { get { return ((TemplateTypeId == (int)DataSetInstanceTemplateType.WebClient) 
                                                    || (TemplateTypeId == (int)DataSetInstanceTemplateType.WebClientLauncher)); } }

        public int TemplateTypeId { get; set; }    

        public string ApplicationName
        {
            get { return _applicationName; }
            set { SetField(ref _applicationName, value); }

        }
        public string Description
        {
            get { return _description; }
            set { SetField(ref _description, value); }
        }
        public string PathToApp
        {
            get { return _pathToApp; }
            set { SetField(ref _pathToApp, value); }
        }

        public string AutoTypeExpression
        {
            get { return _autoTypeExpression; }
            set { SetField(ref _autoTypeExpression, value); }
        }

        public string CommandLineArgs
        {
            get { return _commmandLineArgs; }
            set { SetField(ref _commmandLineArgs, value); }
        }

        public List<ApplicationChildAction> ChildActions { get; set; }

        public PasswordPolicy PasswordPolicy
        {
            get { return _passwordPolicy; }
            set { SetField(ref _passwordPolicy, value); }
        }

        public int Permissions
        {
            get { return _permissions; }
            set { SetField(ref _permissions, value); }
        }

        public double WaitDelay
        {
            get { return _waitDelay; }
            set { SetField(ref _waitDelay, value); }
        }
        public double LaunchDelay
        {
            get { return _launchDelay; }
            set { SetField(ref _launchDelay, value); }
        }
        public double PageDelay
        {
            get { return _pageDelay; }
            set { SetField(ref _pageDelay, value); }
        }
        /// <summary>
        /// Excluded from JSON and re-evaluated against the local file system on every read.
        /// File.Exists yields false for a null, empty or inaccessible path rather than throwing.
        /// </summary>
        [JsonIgnore]
        public bool ApplicationExistsOnPC { get { return File.Exists(PathToApp); } }

        public int? GroupPasswordId
        {
            get { return _GroupPasswordId; }
            set { SetField(ref _GroupPasswordId, value); }
        }

        /// <summary>
        /// Defaults give a desktop-type template with empty strings instead of nulls for name, path
        /// and arguments, and delays of 3, 1 and 0.5. Bookmarks copy these delays and multiply them
        /// by 1000 for milliseconds, so they are seconds. PasswordPolicy and GroupPasswordId start
        /// null.
        /// </summary>
        public DesktopApplicationTemplate()
        {
            ChildActions = new List<ApplicationChildAction>();
            TemplateTypeId = (int) DataSetInstanceTemplateType.Desktop;
            CommandLineArgs = "";
            ApplicationName = "";
            PathToApp = "";
            LaunchDelay = 3;
            PageDelay = 1;
            WaitDelay = 0.5;

            // Whatever EnumExtensions.Max returns is doubled less one: a power of two such as 8
            // gives 15, binary 1111, a mask with that bit and every lower bit set.
            Permissions = EnumExtensions.Max(DataSetInstanceRolePermissions.None) * 2 - 1;
        }

        /// <summary>
        /// Running this() first ensures ChildActions exists and PasswordPolicy is null, so CopyFrom
        /// takes its new-policy branch.
        /// </summary>
        public DesktopApplicationTemplate(DesktopApplicationTemplate copyFrom) : this()
        {
            CopyFrom(copyFrom);
        }

        public void CopyFrom(DesktopApplicationTemplate copyFrom)
        {
            if (copyFrom == null)
                return;
            IsInitialising = true;
            DataSetInstanceTemplateId = copyFrom.DataSetInstanceTemplateId;
            ApplicationName = copyFrom.ApplicationName;
            Description = copyFrom.Description;
            CommandLineArgs = copyFrom.CommandLineArgs;
            PathToApp = copyFrom.PathToApp;
            AutoTypeExpression = copyFrom.AutoTypeExpression;
            LaunchDelay = copyFrom.LaunchDelay;
            PageDelay = copyFrom.PageDelay;
            WaitDelay = copyFrom.WaitDelay;
            Permissions = copyFrom.Permissions;
            TemplateTypeId = copyFrom.TemplateTypeId;
            GroupPasswordId = copyFrom.GroupPasswordId;
            // When both sides have a policy, the existing instance is updated in place, keeping
            // references to it valid. Otherwise a new copy is made, or null is stored when the
            // source has none.
            if (PasswordPolicy != null && copyFrom.PasswordPolicy != null)
            {
                PasswordPolicy.CopyFrom(copyFrom.PasswordPolicy);
            }
            else
            {
                PasswordPolicy = copyFrom.PasswordPolicy == null ? null : new PasswordPolicy(copyFrom.PasswordPolicy);
            }
            // The list is refilled with new ApplicationChildAction instances from the copy
            // constructor, so it never holds the source's own objects.
            ChildActions.Clear();
            foreach (ApplicationChildAction child in copyFrom.ChildActions)
            {
                ChildActions.Add(new ApplicationChildAction(child));
            }
            IsInitialising = false;
        }

        /// <summary>
        /// Returns only 0 (equal) or -1 (different), so it cannot sort. Strings are compared by
        /// ordinal equality, where null and "" differ. DataSetInstanceTemplateId and
        /// IsSystemTemplate are not compared, so two templates with different ids but the same
        /// settings are equal.
        /// </summary>
        public int CompareTo(DesktopApplicationTemplate other)
        {
            var notEqual = (ApplicationName != other.ApplicationName) ||
                (PathToApp != other.PathToApp) ||
                (Description != other.Description) ||
                (CommandLineArgs != other.CommandLineArgs) ||
                (AutoTypeExpression != other.AutoTypeExpression) ||
                (LaunchDelay != other.LaunchDelay) ||
                (PageDelay != other.PageDelay) ||
                (WaitDelay != other.WaitDelay) ||
                (TemplateTypeId != other.TemplateTypeId) ||
                (Permissions != other.Permissions) ||
                ((PasswordPolicy == null && other.PasswordPolicy != null)
                || (PasswordPolicy != null && other.PasswordPolicy == null)
                || (GroupPasswordId != other.GroupPasswordId));
            if (PasswordPolicy != null && other.PasswordPolicy != null)
            {
                // Policy contents are checked only when both sides have one; a one-sided null was
                // already caught above.
                notEqual = notEqual || PasswordPolicy.CompareTo(other.PasswordPolicy) != 0;
            }
            // Lists must have equal length, and every child here must Equals some child there, so
            // order does not matter: [A, B] matches [B, A].
            if (ChildActions.Count != other.ChildActions.Count)
            {
                notEqual = true;
            }
            else
            {
                foreach (ApplicationChildAction child in ChildActions)
                {
                    ApplicationChildAction otherChild = other.ChildActions.FirstOrDefault(p => p.Equals(child));
                    if (otherChild == null)
                    {
                        notEqual = true;
                    }
                }
            }
            return notEqual ? -1 : 0;
        }

        /// <summary>
        /// Combines only fields that CompareTo also requires to match (ChildActions by count only),
        /// so templates equal under CompareTo hash alike. Null strings hash as "".
        /// </summary>
        public override int GetHashCode()
        {
            return (PathToApp ?? "").GetHashCode() * (Description ?? "").GetHashCode()
                   * (CommandLineArgs ?? "").GetHashCode() * (AutoTypeExpression ?? "").GetHashCode()
                   + LaunchDelay.GetHashCode() + PageDelay.GetHashCode() + WaitDelay.GetHashCode()
                   + TemplateTypeId.GetHashCode()
                   + Permissions.GetHashCode() * ChildActions.Count.ToString().GetHashCode();
        }

        /// <summary>
        /// Null and objects of other types give false before CompareTo is reached.
        /// </summary>
        public override bool Equals(object compareTo)
        {
            var casted = compareTo as DesktopApplicationTemplate;
            return (casted != null && CompareTo(casted) == 0);
        }
    }

    /// <summary>
    /// Lets collections such as Dictionary or Distinct match templates by content through CompareTo
    /// and the overridden GetHashCode.
    /// </summary>
    public class ApplicationTemplateEqualityComparer : EqualityComparer<DesktopApplicationTemplate>
    {
        public override bool Equals(DesktopApplicationTemplate template1, DesktopApplicationTemplate template2)
        {
            return template1.CompareTo(template2) == 0;
        }

        public override int GetHashCode(DesktopApplicationTemplate template)
        {
            // A null template hashes to 0 instead of throwing.
            if (template == null)
            {
                return 0;
            }
            return template.GetHashCode();
        }
    }
}
