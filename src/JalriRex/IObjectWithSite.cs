using System;
using System.Runtime.InteropServices;

namespace JalriRex
{
    /// <summary>
    /// The COM interface by which IE hands every add-on its browser window.
    /// </summary>
    [ComImport, Guid("FC4801A3-2BA9-11CF-A229-00AA003D7352"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IObjectWithSite
    {
        void SetSite([In, MarshalAs(UnmanagedType.IUnknown)] object site);
        void GetSite(ref Guid guid, [MarshalAs(UnmanagedType.IUnknown)] out object ppvSite);
    }
}
