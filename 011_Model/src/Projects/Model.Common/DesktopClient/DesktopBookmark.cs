/*
 * Holds one saved launch entry for a desktop or web application, keeping user name, password,
 * notes, arguments, auto-type expression and the extra fields only as ciphertext. Each plain-text
 * property encrypts on set and decrypts on get through the BookmarkEncryptionHelper, while the
 * matching Encrypted* property exposes the stored ciphertext. The plain-text forms are JsonIgnore,
 * so these values reach JSON only as ciphertext. PathToApp, AutoTypeExpression and CommandLineArgs
 * fall back to the linked DesktopApplicationTemplate. Bookmarks and DesktopWorkgroup objects
 * reference each other. Comparison, hashing and list membership work on stored values, ciphertext
 * included.
 */
namespace CalmeMex.Model.Common.DesktopClient
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Newtonsoft.Json;
    using CalmeMex.Model.Common.Models;

    [Serializable]
    public class DesktopBookmark : NotifyPropertyChangedBase, IComparable<DesktopBookmark>
    {
        private string _title;
        private int _Permissions;
        private string _path;
        private string _encryptedBookmarkKey;
        private string _encryptedAutoTypeExpression;
        private string _encryptedCommandLineArgs;
        private string _encryptedUserName;
        private string _encryptedPassword;
        private string _encryptedSecureNotes;
        private string _encryptedExtraEncrypted1;
        private string _encryptedExtraEncrypted2;
        private double _LaunchDelay;
        private double _WaitDelay;
        private double _PageDelay;
        private DesktopApplicationTemplate _ApplicationTemplate;

        public int DataSetInstanceId { get; set; }
        public int AdminShareDataSetInstanceRoleId { get; set; }

        public bool IsNew { get; set; }

        public PersonModel OwnedByUser { get; set; }

        public string Title
        {
            get { return _title; }
            set { SetField(ref _title, value); }
        }
        public int Permissions
        {
            get { return _Permissions; }
            set { SetField(ref _Permissions, value); }
        }

        public List<DesktopWorkgroup> Workgroups { get; set; }


        public string PathToApp
        {
            get
            {
                // A null or empty path is filled from the template on the first read and written
                // straight to the field, bypassing SetField. Once cached, later changes to the
                // template's path no longer show: a template path of "app.exe" with an empty _path
                // returns "app.exe" and keeps it.
                if (string.IsNullOrEmpty(_path)
                    && ApplicationTemplate != null)
                {
                    _path = ApplicationTemplate.PathToApp;
                }
                return _path;
            }
            set { SetField(ref _path, value); }
        }

        [JsonIgnore]
        public BookmarkEncryptionHelper EncryptionHelper { get; set; }

        /// <summary>
        /// Encrypted Key used to encrypt bookmark data, encrypted with Person's AES Key and stored in the database
        /// </summary>
        /// <remarks>
        /// This key is passed to the agent and is used to ecnrypt bookmark data when writing back
        /// </remarks>
        [JsonIgnore]
        public string BookmarkKey
        {
            // Yields null, and ignores sets, while no helper is attached.
            get {return EncryptionHelper?.GetDecryptedBookmarkKey();}
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                EncryptionHelper.SetEncryptedBookmarkKey(value);
            }
        }

        public string BookmarkKeyOrgPublicRsa { get; set; }

        /// <summary>
        /// Custom Auto Type Expression
        /// If empty then the expression defined in the template should be used
        /// </summary>
        [JsonIgnore]
        public string CustomAutoTypeExpression
        {
            get
            {
                // Without a helper, every decrypting getter below returns this fixed message
                // rather than null, and every encrypting setter drops the value.
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";

                return EncryptionHelper.Decrypt(EncryptedAutoTypeExpression);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                // Only the ciphertext is kept; this object stores no plaintext copy of the value.
                SetField(ref _encryptedAutoTypeExpression, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Resolves which AutoTypeExpression to use, if a custom one is provided for the bookmark, use it.
        /// If not and the template has one then use the template one.  If not return an empty string.
        /// </summary>
        [JsonIgnore]
        public string AutoTypeExpression
        {
            get
            {
                // Resolution order is a non-empty custom expression, then a non-empty template
                // expression, else "". The custom getter decrypts on each call, so this path
                // decrypts twice. Without a helper, the custom getter's message is non-empty and
                // wins.
                if (!string.IsNullOrEmpty(CustomAutoTypeExpression))
                {
                    return CustomAutoTypeExpression;
                }
                if (ApplicationTemplate != null && !String.IsNullOrEmpty(ApplicationTemplate.AutoTypeExpression))
                {
                    return ApplicationTemplate.AutoTypeExpression;
                }
                return String.Empty;
            }
            // Writes the bookmark's own value; once it decrypts to a non-empty string, the
            // template's expression is no longer consulted.
            set { CustomAutoTypeExpression = value; }
        }

        /// <summary>
        /// Command Line Arguments
        /// This is encrypted in memory.  For web templates the template's arguments are used.
        /// </summary>
        [JsonIgnore]
        public string CommandLineArgs
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";

                // For WebClient and WebClientLauncher templates, the template's arguments replace
                // the stored ones on read, while the setter still encrypts and stores whatever is
                // assigned.
                if (ApplicationTemplate !=null && ApplicationTemplate.IsWebTemplate)
                    return ApplicationTemplate.CommandLineArgs;

                return EncryptionHelper.Decrypt(EncryptedCommandLineArgs);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedCommandLineArgs, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Real time gettable and settable password in unencrypted format
        /// </summary>
        /// <remarks>
        /// This is encrypted in memory
        /// </remarks>
        [JsonIgnore]
        public string Password
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";

                return EncryptionHelper.Decrypt(EncryptedPassword);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedPassword, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Real time gettable and settable security notes in unencrypted format
        /// </summary>
        /// <remarks>
        /// This is encrypted in memory
        /// </remarks>
        [JsonIgnore]
        public string SecureNotes
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";
                return EncryptionHelper.Decrypt(EncryptedSecureNotes);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedSecureNotes, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Real time gettable and settable user name in unencrypted format
        /// </summary>
        /// <remarks>
        /// This is encrypted in memory
        /// </remarks>
        [JsonIgnore]
        public string UserName
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";

                return EncryptionHelper.Decrypt(EncryptedUserName);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedUserName, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Real time gettable and settable ExtraEncrypted1 in unencrypted format
        /// </summary>
        /// <remarks>
        /// This is encrypted in memory
        /// </remarks>
        [JsonIgnore]
        public string ExtraEncrypted1
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";
                return EncryptionHelper.Decrypt(EncryptedExtraEncrypted1);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedExtraEncrypted1, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// Real time gettable and settable ExtraEncrypted2 in unencrypted format
        /// </summary>
        /// <remarks>
        /// This is encrypted in memory
        /// </remarks>
        [JsonIgnore]
        public string ExtraEncrypted2
        {
            get
            {
                if (EncryptionHelper == null)
                    return "No Encryption Helper Available";

                return EncryptionHelper.Decrypt(EncryptedExtraEncrypted2);
            }
            set
            {
                if (EncryptionHelper == null)
                {
                    return;
                }
                SetField(ref _encryptedExtraEncrypted2, EncryptionHelper.Encrypt(value));
            }
        }

        /// <summary>
        /// These raw accessors bypass both encryption and SetField. CopyFrom uses them to move
        /// ciphertext between bookmarks unchanged.
        /// </summary>
        public string EncryptedBookmarkKey
        {
            get { return _encryptedBookmarkKey; }
            set { _encryptedBookmarkKey = value; }
        }

        public String EncryptedAutoTypeExpression
        {
            get { return _encryptedAutoTypeExpression; }
            set { _encryptedAutoTypeExpression = value; }
        }
        public string EncryptedCommandLineArgs
        {
            get { return _encryptedCommandLineArgs; }
            set { _encryptedCommandLineArgs = value; }
        }
        public String EncryptedUserName
        {
            get { return _encryptedUserName; }
            set { _encryptedUserName = value; }
        }
        public String EncryptedPassword
        {
            get { return _encryptedPassword; }
            set { _encryptedPassword = value; }
        }
        public String EncryptedSecureNotes
        {
            get { return _encryptedSecureNotes; }
            set { _encryptedSecureNotes = value; }
        }
        public String EncryptedExtraEncrypted1
        {
            get { return _encryptedExtraEncrypted1; }
            set { _encryptedExtraEncrypted1 = value; }
        }
        public String EncryptedExtraEncrypted2
        {
            get { return _encryptedExtraEncrypted2; }
            set { _encryptedExtraEncrypted2 = value; }
        }

        /// <summary>
        /// Delays are strings exclusively for Bookmark Editor UI
        /// </summary>
        public string LaunchDelayString { get; set; }
        public string PageDelayString { get; set; }
        public string WaitDelayString { get; set; }
        public double LaunchDelay { get { return _LaunchDelay; } set { SetField(ref _LaunchDelay, value); } }
        /// <summary>
        /// Converts seconds to whole milliseconds, truncated toward zero by the cast: 0.5 gives 500
        /// and 1.2345 gives 1234.
        /// </summary>
        public int LaunchDelayMs { get { return (int)(LaunchDelay * 1000); } }
        public double WaitDelay { get { return _WaitDelay; } set { SetField(ref _WaitDelay, value); } }
        public int WaitDelayMs { get { return (int)(WaitDelay * 1000); } }
        public double PageDelay { get { return _PageDelay; } set { SetField(ref _PageDelay, value); } }
        public int PageDelayMs { get { return (int)(PageDelay * 1000); } }
        public bool IsRunning { get; set; }
        public int? DataSetInstanceTemplateId { get; set; }

        /// <summary>
        /// JsonIgnore and stored without SetField, so the link is not serialized;
        /// DataSetInstanceTemplateId carries the id instead. CompareTo compares linked templates
        /// only by their id.
        /// </summary>
        [JsonIgnore]
        public DesktopApplicationTemplate ApplicationTemplate
        {
            get
            {
                return _ApplicationTemplate;
            }
            set
            {
                _ApplicationTemplate = value;
            }
        }

        public bool LaunchedByApp { get; set; }

        [JsonIgnore]
        public bool HadLauncherError { get; set; }

        /// <summary>
        /// True unless both decrypted values are empty. With no helper, both getters return their
        /// message, so this reports true.
        /// </summary>
        public bool HasCredentials { get { return (!(String.IsNullOrEmpty(UserName) && String.IsNullOrEmpty(Password))); } }

        /// <summary>
        /// Null when no template is linked.
        /// </summary>
        public string TemplateName { get { return ApplicationTemplate?.ApplicationName; } }

        /// <summary>
        /// Reads through PathToApp, so the path may be filled from the template before File.Exists
        /// checks it. Returns false for null, empty or missing paths.
        /// </summary>
        public bool ApplicationExistsOnPC { get { return File.Exists(PathToApp); } }

        public DesktopBookmark()
        {
            IsInitialising = true;
            // The helper must exist before the CommandLineArgs assignment below, or the encrypting
            // setter would drop the empty value and leave the ciphertext null. LaunchDelay
            // defaults to 2, while PageDelay and WaitDelay stay 0.
            EncryptionHelper = new BookmarkEncryptionHelper(this);
            Workgroups = new List<DesktopWorkgroup>();
            LaunchDelay = 2;
            PathToApp = "";
            CommandLineArgs = "";
            Title = "";
            IsInitialising = false;
        }

        /// <summary>
        /// this() has already created the helper and the workgroup list. CopyFrom then overwrites
        /// values, ciphertext included, with the source's.
        /// </summary>
        public DesktopBookmark(DesktopBookmark copyFrom) : this()
        {
            IsInitialising = true;
            CopyFrom(copyFrom);
            IsInitialising = false;
        }

        public DesktopBookmark(DesktopApplicationTemplate template, string bookmarkKey)
            : this()
        {
            IsInitialising = true;
            // The key is handed to the helper before InitialiseFromTemplate, so the encrypting
            // setters called there run after the helper has received it.
            BookmarkKey = bookmarkKey;
            InitialiseFromTemplate(template);
            IsInitialising = false;
        }

        public void AddToWorkgroup(DesktopWorkgroup workgroup)
        {
            // List.Contains uses the workgroup's Equals. This early return also ends the mutual
            // calls with DesktopWorkgroup.AddBookmark: the bookmark adds the workgroup, the
            // workgroup adds the bookmark and calls back, and the call-back finds the workgroup
            // already present.
            if (Workgroups.Contains(workgroup))
            {
                return;
            }
            Workgroups.Add(workgroup);
            workgroup.AddBookmark(this);
        }

        /// <summary>
        /// Links the template and copies its settings. Arguments and the auto-type expression pass
        /// through the encrypting setters, so they are kept only if a helper is attached. A null
        /// template throws on its first dereference, after the link has been set to null.
        /// </summary>
        public void InitialiseFromTemplate(DesktopApplicationTemplate template)
        {
            ApplicationTemplate = template;
            DataSetInstanceTemplateId = template.DataSetInstanceTemplateId;
            PageDelay = template.PageDelay;
            LaunchDelay = template.LaunchDelay;
            WaitDelay = template.WaitDelay;
            // The template is already linked here, so for web types later reads return the
            // template's live arguments rather than this stored copy.
            CommandLineArgs = template.CommandLineArgs;
            PathToApp = template.PathToApp;
            CustomAutoTypeExpression = template.AutoTypeExpression;
            Permissions = template.Permissions;
            // Only WebClient templates leave the title alone; WebClientLauncher and desktop
            // templates supply their application name.
            if (template.TemplateTypeId != (int)DataSetInstanceTemplateType.WebClient)
            {
                Title = template.ApplicationName;
            }
        }

        /// <summary>
        /// Ciphertext is copied as stored rather than decrypted and re-encrypted, with
        /// EncryptedBookmarkKey taken first. Workgroups, IsNew and DataSetInstanceTemplateId are
        /// not copied.
        /// </summary>
        public void CopyFrom(DesktopBookmark copyFrom)
        {
            if (copyFrom == null)
                return;
            IsInitialising = true;
            EncryptedBookmarkKey = copyFrom.EncryptedBookmarkKey;
            ApplicationTemplate = copyFrom.ApplicationTemplate;
            PathToApp = copyFrom.PathToApp;
            LaunchDelay = copyFrom.LaunchDelay;
            PageDelay = copyFrom.PageDelay;
            WaitDelay = copyFrom.WaitDelay;
            DataSetInstanceId = copyFrom.DataSetInstanceId;
            Permissions = copyFrom.Permissions;
            OwnedByUser = copyFrom.OwnedByUser;

            //Encrypted set directly
            Title = copyFrom.Title;
            LaunchDelay = copyFrom.LaunchDelay;
            // Decrypts from the source and re-encrypts here. The raw EncryptedCommandLineArgs
            // assignment that follows then replaces the result with the source's ciphertext.
            CommandLineArgs = copyFrom.CommandLineArgs;
            EncryptedAutoTypeExpression = copyFrom.EncryptedAutoTypeExpression;
            EncryptedCommandLineArgs = copyFrom.EncryptedCommandLineArgs;
            EncryptedExtraEncrypted1 = copyFrom.EncryptedExtraEncrypted1;
            EncryptedExtraEncrypted2 = copyFrom.EncryptedExtraEncrypted2;
            EncryptedPassword = copyFrom.EncryptedPassword;
            EncryptedSecureNotes = copyFrom.EncryptedSecureNotes;
            EncryptedUserName = copyFrom.EncryptedUserName;
            IsInitialising = false;
        }

        /// <summary>
        /// Compares ordinally field by field, and the first difference decides. Secrets are
        /// compared by ciphertext, so bookmarks are equal only when their stored ciphertexts match.
        /// A null string or missing template id sorts before any present one.
        /// </summary>
        public int CompareTo(DesktopBookmark other)
        {
            return FirstNonZero(string.CompareOrdinal(Title, other.Title),
                string.CompareOrdinal(PathToApp, other.PathToApp),
                LaunchDelay.CompareTo(other.LaunchDelay),
                PageDelay.CompareTo(other.PageDelay),
                WaitDelay.CompareTo(other.WaitDelay),
                Permissions.CompareTo(other.Permissions),
                string.CompareOrdinal(EncryptedAutoTypeExpression, other.EncryptedAutoTypeExpression),
                string.CompareOrdinal(EncryptedBookmarkKey, other.EncryptedBookmarkKey),
                string.CompareOrdinal(EncryptedCommandLineArgs, other.EncryptedCommandLineArgs),
                string.CompareOrdinal(EncryptedExtraEncrypted1, other.EncryptedExtraEncrypted1),
                string.CompareOrdinal(EncryptedExtraEncrypted2, other.EncryptedExtraEncrypted2),
                string.CompareOrdinal(EncryptedPassword, other.EncryptedPassword),
                string.CompareOrdinal(EncryptedSecureNotes, other.EncryptedSecureNotes),
                string.CompareOrdinal(EncryptedUserName, other.EncryptedUserName),
                Nullable.Compare(ApplicationTemplate?.DataSetInstanceTemplateId, other.ApplicationTemplate?.DataSetInstanceTemplateId));
        }

        /// <summary>
        /// Returns the first non-zero result in argument order, or 0 when all are zero: (0, -3, 5)
        /// gives -3. Every comparison is evaluated before the call, since each is an argument.
        /// </summary>
        private static int FirstNonZero(params int[] results)
        {
            foreach (var result in results)
            {
                if (result != 0)
                    return result;
            }
            return 0;
        }

        /// <summary>
        /// Multiplies string hashes and adds the numeric ones. The UserName, Password and
        /// SecureNotes terms decrypt through the helper on every call, and without a helper they
        /// hash the fixed message. Null strings hash as "".
        /// </summary>
        public override int GetHashCode()
        {
            return (PathToApp ?? "").GetHashCode() * (Title ?? "").GetHashCode()
                * (UserName ?? "").GetHashCode() * (Password ?? "").GetHashCode()
                * (SecureNotes ?? "").GetHashCode() * (EncryptedAutoTypeExpression ?? "").GetHashCode()
                * (EncryptedBookmarkKey ?? "").GetHashCode() * (EncryptedCommandLineArgs ?? "").GetHashCode()
                * (EncryptedExtraEncrypted1 ?? "").GetHashCode() * (EncryptedExtraEncrypted2 ?? "").GetHashCode()
                * (EncryptedPassword ?? "").GetHashCode() * (EncryptedSecureNotes ?? "").GetHashCode()
                * (EncryptedUserName ?? "").GetHashCode()
                + LaunchDelay.GetHashCode() + PageDelay.GetHashCode() + WaitDelay.GetHashCode()
                + Permissions.GetHashCode();
        }

        /// <summary>
        /// Null or non-bookmark arguments give false; otherwise equality means CompareTo returns 0.
        /// </summary>
        public override bool Equals(object compareTo)
        {
            var casted = compareTo as DesktopBookmark;
            if (casted == null)
            {
                return false;
            }
            return (CompareTo(casted) == 0);
        }
    }

    /// <summary>
    /// Groups bookmarks and templates. Membership checks use the items' content-based Equals, so a
    /// distinct object with equal content counts as already present.
    /// </summary>
    [Serializable]
    public class DesktopWorkgroup : WorkgroupModel2
    {

        public List<DesktopBookmark> Bookmarks { get; set; }

        public List<DesktopApplicationTemplate> Templates { get; set; }

        public DesktopWorkgroup()
        {
            Bookmarks = new List<DesktopBookmark>();
            Templates = new List<DesktopApplicationTemplate>();
        }

        public void AddBookmark(DesktopBookmark bookmark)
        {
            // Together with DesktopBookmark.AddToWorkgroup, this keeps both sides of the link in
            // step. The Contains check ends the mutual calls after one round trip.
            if (Bookmarks.Contains(bookmark))
            {
                return;
            }
            Bookmarks.Add(bookmark);
            bookmark.AddToWorkgroup(this);
        }

        /// <summary>
        /// Unlike AddBookmark, this sets no back-reference on the template. A template equal in
        /// content to a listed one is skipped.
        /// </summary>
        public void AddTemplate(DesktopApplicationTemplate template)
        {
            if (Templates.Contains(template))
            {
                return;
            }
            Templates.Add(template);
        }
    }
}
