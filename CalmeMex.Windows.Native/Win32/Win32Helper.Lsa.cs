using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace CalmeMex.Windows.Native.Win32
{
    /// <summary>
    /// Account rights through the Local Security Authority (advapi32), for the AD connector's installer (012)
    /// </summary>
    public static partial class Win32Helper
    {
        private const uint POLICY_CREATE_ACCOUNT = 0x00000010;
        private const uint POLICY_LOOKUP_NAMES = 0x00000800;

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_UNICODE_STRING
        {
            public ushort Length;
            public ushort MaximumLength;
            public IntPtr Buffer;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct LSA_OBJECT_ATTRIBUTES
        {
            public int Length;
            public IntPtr RootDirectory;
            public IntPtr ObjectName;
            public uint Attributes;
            public IntPtr SecurityDescriptor;
            public IntPtr SecurityQualityOfService;
        }

        [DllImport("advapi32.dll")]
        private static extern uint LsaOpenPolicy(IntPtr systemName, ref LSA_OBJECT_ATTRIBUTES objectAttributes, uint desiredAccess, out IntPtr policyHandle);

        [DllImport("advapi32.dll")]
        private static extern uint LsaAddAccountRights(IntPtr policyHandle, byte[] accountSid, LSA_UNICODE_STRING[] userRights, uint countOfRights);

        [DllImport("advapi32.dll")]
        private static extern uint LsaClose(IntPtr policyHandle);

        [DllImport("advapi32.dll")]
        private static extern int LsaNtStatusToWinError(uint status);

        /// <summary>
        /// Grants the account (a name that LookupAccountName resolves, e.g. a domain user's sAMAccountName) "log on as a service"
        /// (SeServiceLogonRight) on this machine. Failure is an exception, as the installer's action expects: a Win32Exception from LSA,
        /// or elsewhere than Windows (Mono on Linux, which has no LSA) a PlatformNotSupportedException.
        /// </summary>
        public static void GrantUserLogonAsService(string accountName)
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                throw new PlatformNotSupportedException("There is no Local Security Authority here to grant " + accountName + " SeServiceLogonRight.");

            var sid = (SecurityIdentifier)new NTAccount(accountName).Translate(typeof(SecurityIdentifier));
            var sidBytes = new byte[sid.BinaryLength];
            sid.GetBinaryForm(sidBytes, 0);

            var attributes = new LSA_OBJECT_ATTRIBUTES { Length = Marshal.SizeOf(typeof(LSA_OBJECT_ATTRIBUTES)) };
            uint status = LsaOpenPolicy(IntPtr.Zero, ref attributes, POLICY_CREATE_ACCOUNT | POLICY_LOOKUP_NAMES, out IntPtr policy);
            if (status != 0)
                throw new Win32Exception(LsaNtStatusToWinError(status));
            const string right = "SeServiceLogonRight";
            var rights = new[] { new LSA_UNICODE_STRING { Length = (ushort)(right.Length * 2), MaximumLength = (ushort)((right.Length + 1) * 2), Buffer = Marshal.StringToHGlobalUni(right) } };
            try
            {
                status = LsaAddAccountRights(policy, sidBytes, rights, 1);
                if (status != 0)
                    throw new Win32Exception(LsaNtStatusToWinError(status));
            }
            finally
            {
                Marshal.FreeHGlobal(rights[0].Buffer);
                LsaClose(policy);
            }
        }
    }
}
