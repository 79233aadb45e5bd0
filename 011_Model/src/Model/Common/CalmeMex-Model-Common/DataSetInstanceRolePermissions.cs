using System;

namespace CalmeMex.Model.Common
{
    [Flags]
    public enum DataSetInstanceRolePermissions
    {
        None = 0,
        CreateOnwardShare = 0x01,
        ReadPlain = 0x02, // bookmark header, URL, notes
        ReadEncrypted = 0x04, // bookmark body, al authenication related info
        UpdatePlain = 0x08, // bookmark header, URL, notes
        UpdateEncrypted = 0x10, // bookmark body, al authenication related info
        Delete = 0x20,
        Execute = 0x40,
        TransferOwnership = 0x80,
        HideUpdatedPasswordFromUser = 0x100,
        NoRevalidationRequired = 0x200,
        AllowAutoPasswordChange = 0x400,
        All = 0x7FF,
        HidePassword = HideUpdatedPasswordFromUser,
        PasswordRotationHiddenFromUser = HideUpdatedPasswordFromUser,
        ManageDataSetInstance = Delete,
        UpdateDataSetInstance = UpdatePlain | UpdateEncrypted,
    }
}
