#pragma warning disable 1591

namespace IWshRuntimeLibrary
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM interop view of WScript.Shell (IWshShell); only CreateShortcut, which the send-to
    /// registration calls, is declared, so it is called through IDispatch by its DispId.
    /// </summary>
    [TypeIdentifier]
    [Guid("F935DC21-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IWshShell_Class
    {
        /// <summary>
        /// Makes a shortcut object for the given .lnk path; nothing is written until its Save().
        /// </summary>
        [DispId(1002)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object CreateShortcut([In, MarshalAs(UnmanagedType.BStr)] string PathLink);
    }
}

#pragma warning restore 1591
