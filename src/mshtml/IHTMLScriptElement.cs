using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Only the script text and type properties are declared, which is all the injected listener
    /// needs.
    /// </summary>
    [TypeIdentifier, Guid("3050F28B-98B5-11CF-BB82-00AA00BDCE0B")]
    [ComImport]
    public interface IHTMLScriptElement
    {
        [DispId(1006)]
        string text { [return: MarshalAs(UnmanagedType.BStr)][DispId(1006)] get; [param: In, MarshalAs(UnmanagedType.BStr)][DispId(1006)] set; }
        [DispId(1009)]
        string type { [return: MarshalAs(UnmanagedType.BStr)][DispId(1009)] get; [param: In, MarshalAs(UnmanagedType.BStr)][DispId(1009)] set; }
    }

}
