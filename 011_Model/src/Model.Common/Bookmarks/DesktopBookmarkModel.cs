/*
 * Adds the fields needed to launch a desktop application to the common bookmark model. Whenever a
 * Template is attached, the getters of AllowOsLaunch, CommandLineArguments, PathToApp,
 * CredentialsRequired and Script read the template's element instances or root scripts first, and
 * fall back to the locally stored value only in some cases. Setters only store the local value, so
 * a template entry can hide whatever was assigned. TargetProcessOrFilename falls back to
 * PathToApp, so it can also reflect the template's executable name.
 */
using Microsoft.Extensions.Primitives;
using CalmeMex.Model.Common.V2Api.DataSetInstanceTemplate;
using System.Linq;

namespace CalmeMex.Model.Common.Bookmarks
{
    public class DesktopBookmarkModel : BookmarkModel, IDesktopBookmarkModel
    {
        /// <summary>
        /// Local fallback: the getter returns it only when no template element yields a value that
        /// bool.TryParse accepts.
        /// </summary>
        private bool _allowOsLaunch;

        private string _commandLineArguments;

        private string _pathToApp;

        private string _targetProcessOrFilename;

        public string NewPassword { get; set; }

        public string OldPassword { get; set; }

        /// <summary>
        /// We transform the TargetProcessOrFilename to lower case.
        /// </summary>
        public string TargetProcessOrFilename
        {
            get
            {
                // With the field null, this falls back to PathToApp, which may itself come from
                // the template; for example, PathToApp "C:\Apps\Tool.EXE" gives
                // "c:\apps\tool.exe".
                string value = this._targetProcessOrFilename ?? this.PathToApp;

                // Lowercasing is repeated here because a fallback value from PathToApp keeps its
                // original case; null or empty values pass through unchanged.
                if (!string.IsNullOrEmpty(value))
                {
                    value = value.ToLowerInvariant();
                }

                return value;
            }

            set
            {
                this._targetProcessOrFilename = value;

                if (!string.IsNullOrEmpty(this._targetProcessOrFilename))
                {
                    this._targetProcessOrFilename = this._targetProcessOrFilename.ToLowerInvariant();
                }
            }

        }

        public bool AllowOsLaunch
        {
            get
            {
                if (this.Template != null)
                {
                    // Only the first instance with this element id counts, and later duplicates
                    // are ignored.
                    var templateInstanceAllowOsLaunch = this.Template.TemplateElementInstances.FirstOrDefault(o => o.DataElementId == (int)TemplateElementType.AllowOsLaunch);
                    if (templateInstanceAllowOsLaunch != null)
                    {
                        bool value;
                        // bool.TryParse accepts only "true" or "false" in any case, so "1" or
                        // "yes" fails and the stored field is returned instead.
                        if (bool.TryParse(templateInstanceAllowOsLaunch.Value, out value))
                        {
                            return value;
                        }

                    }
                }
                return this._allowOsLaunch;
            }
            set
            {
                // While the template holds a parseable value, this assignment is not visible
                // through the getter.
                this._allowOsLaunch = value;
            }
        }


        /// <summary>
        /// Command-line argue passed to the executable when it's launched.
        /// </summary>
        public string CommandLineArguments
        {
            get
            {
                if (this.Template != null)
                {
                    var templateInstanceCommandLineArguments = this.Template.TemplateElementInstances.FirstOrDefault(o => o.DataElementId == (int)TemplateElementType.CommandLineArguments);
                    if (templateInstanceCommandLineArguments != null)
                    {
                        // The template value is returned as is, even when it is null or empty, so
                        // it fully overrides the local field.
                        return templateInstanceCommandLineArguments.Value;

                    }
                }
                return this._commandLineArguments;
            }
            set
            {
                this._commandLineArguments = value;
            }
        }

        public string TemplateName
        {
            get
            {
                if (this.Template != null)
                {
                    return this.Template.Name;
                }

                return null;
            }
        }
        public string TemplateDescription
        {
            get
            {
                if (this.Template != null)
                {
                    return this.Template.Description;
                }

                return null;
            }
        }

        public override bool? CredentialsRequired
        {
            get
            {
                if (this.Template != null)
                {
                    var templateInstanceCredentialRequired = this.Template.TemplateElementInstances.FirstOrDefault(o => o.DataElementId == (int)TemplateElementType.CredentialsRequired);
                    if (templateInstanceCredentialRequired != null)
                    {
                        bool value;
                        if (bool.TryParse(templateInstanceCredentialRequired.Value, out value))
                        {
                            return value;
                        }
                    }
                    // Unlike AllowOsLaunch, a template that lacks the element or holds an
                    // unparseable value gives null rather than the base value; for example, "true"
                    // gives true, but "yes" gives null.
                    return null;
                }

                return base.CredentialsRequired;
            }
            set
            {
                // The value is stored in the base property but stays hidden while Template is
                // non-null.
                base.CredentialsRequired = value;
            }
        }

        public int LaunchDelay { get; set; }

        public int PageDelay { get; set; }

        // Relative paths to applictions go here.
        public string PathToApp
        {
            get
            {

                if (this.Template != null)
                {
                    var templateInstanceExecutableName = this.Template.TemplateElementInstances.FirstOrDefault(o => o.DataElementId == (int)TemplateElementType.ExecutableName);
                    if (templateInstanceExecutableName != null)
                    {
                        // As with CommandLineArguments, a matching element wins even if its Value
                        // is null.
                        return templateInstanceExecutableName.Value;
                    }

                }
                return this._pathToApp;
            }
            set
            {
                this._pathToApp = value;
            }
        }

        public override string Script
        {
            get
            {
                if (this.Template != null)
                {
                    // The first root script whose child action is an autotype string supplies its
                    // expression, which overrides base.Script even when that expression is null.
                    var templateInstanceAutotype = this.Template.GetRootScripts().FirstOrDefault(o => o.ChildActionTypeId == (int)ChildActionType.AutotypeString);
                    if (templateInstanceAutotype != null)
                    {
                        return templateInstanceAutotype.AutoTypeExpression;
                    }
                }

                return base.Script;
            }
            set
            {
                base.Script = value;
            }
        }

        public int WaitDelay { get; set; }

        /// <summary>
        /// Constructor for a desktop bookmark.
        /// </summary>
        public DesktopBookmarkModel()
        {
            // WebBookmarkModel's constructor sets 99 instead; the base constructor runs first, so
            // Permissions is already 2047 here.
            this.DataSetId = 100;
        }

        /// <summary>
        /// ToString method for a desktop bookmark.
        /// </summary>
        public override string ToString()
        {
            // This uses the PathToApp and AllowOsLaunch getters, so when a template is attached
            // its values appear rather than the local fields.
            return string.Format("{0} {1}, {2}, Allow OS Launch: {3}.", this.DataSetInstanceId, this.Title, this.PathToApp, this.AllowOsLaunch);
            
        }


    }
}
