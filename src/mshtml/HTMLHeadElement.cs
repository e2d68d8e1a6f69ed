using System.Runtime.InteropServices;

namespace mshtml
{
    [ComImport, TypeIdentifier, Guid("3050F561-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface HTMLHeadElement
    {
        [DispId(-2147417039)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IHTMLDOMNode appendChild([In, MarshalAs(UnmanagedType.Interface)] IHTMLDOMNode newChild);
    }
}
