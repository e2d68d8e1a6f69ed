// Stand-in for an Internet Explorer window and its pages: a plain DOM that prints itself as HTML.
using System.Collections.Generic;
using System.Linq;
using mshtml;
using SHDocVw;

namespace IEHost
{
    public class Window : InternetExplorer
    {
        public object Document { get; private set; }

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;

        /// <summary>Shows a blank page, then fires DocumentComplete for it from the given frame.</summary>
        public Page Navigate(string url, object frame = null)
        {
            var page = new Page();
            Document = page;
            object URL = url;
            DocumentComplete?.Invoke(frame ?? this, ref URL);
            return page;
        }
    }

    public class Page : HTMLDocument
    {
        public readonly Element Html = new Element("html", new Element("head"), new Element("body"));

        public IHTMLElementCollection all => new Elements(Html.All());

        public IHTMLElement body => (IHTMLElement)Html.Children[1];

        public IHTMLElement createElement(string eTag) => new Element(eTag);

        public override string ToString() => Html.ToString();
    }

    public class Elements : List<Element>, IHTMLElementCollection
    {
        public Elements(IEnumerable<Element> elements) : base(elements) { }

        public object item(object name, object index) => this[(int)index];

        public object tags(object tagName) => new Elements(this.Where(e => e.Tag == (string)tagName));
    }

    public class Element : IHTMLElement, HTMLHeadElement, IHTMLDOMNode, IHTMLScriptElement
    {
        public readonly string Tag;

        /// <summary>Child elements, and HTML inserted as text.</summary>
        public readonly List<object> Children;

        public Element(string tag, params object[] children)
        {
            Tag = tag;
            Children = children.ToList();
        }

        public string text { get; set; }

        public string type { get; set; }

        public IEnumerable<Element> All() => new[] { this }.Concat(Children.OfType<Element>().SelectMany(e => e.All()));

        /// <summary>Only "afterBegin", the one position the add-on uses.</summary>
        public void insertAdjacentHTML(string where, string html) => Children.Insert(0, html);

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            Children.Add(newChild);
            return newChild;
        }

        public override string ToString() =>
            "<" + Tag + (type == null ? "" : " type=\"" + type + "\"") + ">" + text + string.Concat(Children) + "</" + Tag + ">";
    }
}
