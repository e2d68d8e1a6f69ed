using System.Collections;
using System.Reflection;
using System.Runtime.InteropServices;

namespace mshtml
{
    /// <summary>
    /// Minimal late-bound view of the MSHTML element collection, declaring only the members this
    /// add-on calls.
    /// </summary>
    [ComImport, TypeIdentifier, DefaultMember("item"), Guid("3050F21F-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLElementCollection : IEnumerable
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object item([Optional, In, MarshalAs(UnmanagedType.Struct)] object name, [Optional, In, MarshalAs(UnmanagedType.Struct)] object index);
        [DispId(1502)]
        [return: MarshalAs(UnmanagedType.IDispatch)]
        object tags([In, MarshalAs(UnmanagedType.Struct)] object tagName);
    }
}
