/*
 * Declares the Windows Script Host shortcut object as a late-bound IDispatch interface, limited to
 * the properties and Save that RegisterSendTo uses; each member is reached by its DispId.
 */
#pragma warning disable 1591

namespace IWshRuntimeLibrary
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <summary>
    /// TypeIdentifier lets this local declaration stand for the COM interface type, matched by its
    /// Guid, without referencing an interop assembly.
    /// </summary>
    [TypeIdentifier]
    [DefaultMember("FullName")]
    [Guid("F935DC23-1CF0-11D0-ADB9-00C04FD58A0B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface IWshShortcut
    {
        [DispId(1001)]
        string Description { [DispId(1001)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1001)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1005)]
        string TargetPath { [DispId(1005)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1005)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(1006)]
        int WindowStyle { [DispId(1006)] get; [DispId(1006)][param: In] set; }

        [DispId(1007)]
        string WorkingDirectory { [DispId(1007)][return: MarshalAs(UnmanagedType.BStr)] get; [DispId(1007)][param: In, MarshalAs(UnmanagedType.BStr)] set; }

        [DispId(2001)]
        void Save();
    }
}

#pragma warning restore 1591
