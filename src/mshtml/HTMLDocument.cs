using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, TypeIdentifier, Guid("3050F55F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface HTMLDocument
    {
        [DispId(1003)]
        IHTMLElementCollection all { [return: MarshalAs(UnmanagedType.Interface)][DispId(1003)] get; }
        [DispId(1004)]
        IHTMLElement body { [return: MarshalAs(UnmanagedType.Interface)][DispId(1004)] get; }
        [DispId(1067)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLElement createElement([In, MarshalAs(UnmanagedType.BStr)] string eTag);
    }
}
