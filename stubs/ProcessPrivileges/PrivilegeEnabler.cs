// Stand-in for the ProcessPrivileges library, which no registry here serves: only the members
// GP_Uninstall calls. It enables a privilege on a process's token through advapi32 and turns it
// off again on Dispose. Where advapi32 is absent (not Windows) the constructor throws.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace ProcessPrivileges
{
    /// <summary>
    /// This enum has only TakeOwnership, from which the constructor builds the name
    /// "SeTakeOwnershipPrivilege"; the library's Privilege enum also lists the other Windows
    /// privileges.
    /// </summary>
    public enum Privilege
    {
        TakeOwnership
    }

    public sealed class PrivilegeEnabler : IDisposable
    {
        private const uint TokenAdjustPrivileges = 0x20;
        private const uint TokenQuery = 0x8;
        private const uint SePrivilegeEnabled = 0x2;

        private readonly IntPtr token;
        private readonly Luid luid;

        public PrivilegeEnabler(Process process, Privilege privilege)
        {
            if (!OpenProcessToken(process.Handle, TokenAdjustPrivileges | TokenQuery, out token))
            {
                throw new Win32Exception();
            }
            if (!LookupPrivilegeValue(null, "Se" + privilege + "Privilege", out luid))
            {
                CloseHandle(token);
                throw new Win32Exception();
            }
            Adjust(SePrivilegeEnabled);
        }

        public void Dispose()
        {
            Adjust(0);
            CloseHandle(token);
        }

        private void Adjust(uint attributes)
        {
            TokenPrivileges privileges = new TokenPrivileges { PrivilegeCount = 1, Luid = luid, Attributes = attributes };
            if (!AdjustTokenPrivileges(token, false, ref privileges, 0, IntPtr.Zero, IntPtr.Zero) || Marshal.GetLastWin32Error() != 0)
            {
                throw new Win32Exception();
            }
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct Luid
        {
            public uint LowPart;
            public int HighPart;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        private struct TokenPrivileges
        {
            public uint PrivilegeCount;
            public Luid Luid;
            public uint Attributes;
        }

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr processHandle, uint desiredAccess, out IntPtr tokenHandle);

        [DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool LookupPrivilegeValue(string systemName, string name, out Luid luid);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool AdjustTokenPrivileges(IntPtr tokenHandle, bool disableAllPrivileges, ref TokenPrivileges newState, uint bufferLength, IntPtr previousState, IntPtr returnLength);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);
    }
}
