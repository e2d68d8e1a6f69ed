using System.Runtime.InteropServices;

namespace SHDocVw
{
    [ComImport, TypeIdentifier, Guid("D30C1661-CDAF-11D0-8A3E-00C04FC9E26E")]
    public interface InternetExplorer
    {
        [DispId(203)]
        object Document { [return: MarshalAs(UnmanagedType.IDispatch)][DispId(203)] get; }
        [DispId(259)]
        event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
    }
}
