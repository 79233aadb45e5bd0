// Stand-in for the mshtml interop assembly (Internet Explorer's HTML document object model), which NuGet does not serve: the members
// the IE plug-in (007) uses. As in the embedded (NoPIA) interop types, the collections' item and tags are dynamic.

namespace mshtml
{
    public interface HTMLDocument
    {
        IHTMLWindow2 parentWindow { get; }

        IHTMLElementCollection all { get; }

        IHTMLElement body { get; }

        FramesCollection frames { get; }

        string url { get; }

        IHTMLElement createElement(string eTag);

        IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex);

        IHTMLElementCollection getElementsByName(string v);
    }

    public interface IHTMLWindow2
    {
        IOmNavigator navigator { get; }
    }

    public interface IOmNavigator
    {
        string userAgent { get; }
    }

    public interface IHTMLElementCollection
    {
        int length { get; }

        dynamic item(object name, object index);

        dynamic tags(object tagName);
    }

    public interface IHTMLElement
    {
        string innerHTML { get; set; }
    }

    public interface IHTMLDOMNode
    {
    }

    public interface HTMLHeadElement
    {
        IHTMLDOMNode appendChild(IHTMLDOMNode newChild);

        IHTMLDOMNode removeChild(IHTMLDOMNode oldChild);
    }

    public interface IHTMLScriptElement
    {
        string htmlFor { get; set; }

        string type { get; set; }

        string text { get; set; }
    }

    public interface IHTMLStyleSheet
    {
        string cssText { get; set; }
    }

    public interface FramesCollection
    {
        int length { get; }

        object item(ref object pvarIndex);
    }
}
