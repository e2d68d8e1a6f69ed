using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComVisible(false)]
    public delegate void DWebBrowserEvents2_DocumentCompleteEventHandler([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object URL);
}
