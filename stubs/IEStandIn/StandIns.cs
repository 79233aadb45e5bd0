// Stand-in for Internet Explorer's side of a browser helper object: a tab's browser (SHDocVw.WebBrowser, with its events), its
// page (mshtml.HTMLDocument with a head, a body, a window and the frames it is given) and the site IE hands the plug-in
// (IServiceProvider, which gives the browser). What the plug-in does to them, the scripts and style sheets it injects and the
// tabs it opens, is reported through StandInBrowser.Output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.Expando;
using mshtml;
using SHDocVw;
using IServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace IEStandIn
{
    /// <summary>What IE passes to the plug-in's SetSite: it gives the tab's browser as SID_SWebBrowserApp</summary>
    public class StandInSite : IServiceProvider
    {
        private readonly StandInBrowser _browser;

        public StandInSite(StandInBrowser browser)
        {
            _browser = browser;
        }

        public int QueryService(ref Guid guidService, ref Guid riid, out IntPtr ppvObject)
        {
            ppvObject = Marshal.GetIUnknownForObject(_browser);
            return 0;
        }
    }

    /// <summary>A tab's browser: loads pages (raising DocumentComplete and ProgressChange) and is quit (OnQuit)</summary>
    public class StandInBrowser : WebBrowser
    {
        private StandInDocument _document;

        /// <summary>What the plug-in does: "navigate …", "script …", "style sheet …"</summary>
        public event Action<string> Output;

        public event DWebBrowserEvents2_DocumentCompleteEventHandler DocumentComplete;
        public event DWebBrowserEvents2_ProgressChangeEventHandler ProgressChange;
        public event DWebBrowserEvents2_OnQuitEventHandler OnQuit;

        public dynamic Document => _document;

        public string LocationURL => _document?.url;

        public void Navigate2(ref object URL, ref object Flags, ref object TargetFrameName, ref object PostData, ref object Headers)
        {
            var flags = Flags is BrowserNavConstants constant ? constant : (BrowserNavConstants)Convert.ToInt32(Flags ?? 0);
            Report("navigate " + URL + " (" + flags + ")");
        }

        /// <summary>Shows <paramref name="url"/> with <paramref name="frames"/>: the document is complete, then the progress is done (-1)</summary>
        public void Load(string url, params StandInBrowser[] frames)
        {
            _document = new StandInDocument(url, this, frames);
            object location = url;
            DocumentComplete?.Invoke(this, ref location);
            ProgressChange?.Invoke(-1, -1);
        }

        public void Quit()
        {
            OnQuit?.Invoke();
        }

        internal void Report(string what)
        {
            Output?.Invoke(what);
        }
    }

    public class StandInDocument : HTMLDocument
    {
        private readonly StandInBrowser _browser;
        private readonly StandInHead _head;

        public StandInDocument(string url, StandInBrowser browser, StandInBrowser[] frames)
        {
            this.url = url;
            this.frames = new StandInFrames(frames);
            _browser = browser;
            _head = new StandInHead(browser);
            parentWindow = new StandInWindow();
            body = new StandInElement("body");
        }

        public string url { get; }

        public IHTMLWindow2 parentWindow { get; }

        public IHTMLElement body { get; }

        public IHTMLElementCollection all => new StandInCollection(new List<object> { _head, body });

        public FramesCollection frames { get; }

        public IHTMLElement createElement(string eTag) => new StandInElement(eTag);

        public IHTMLStyleSheet createStyleSheet(string bstrHref, int lIndex) => new StandInStyleSheet(_browser);

        public IHTMLElementCollection getElementsByName(string v) => new StandInCollection(new List<object>());
    }

    public class StandInElement : IHTMLElement, IHTMLScriptElement, IHTMLDOMNode
    {
        public StandInElement(string tagName)
        {
            TagName = tagName;
        }

        public string TagName { get; }

        public string innerHTML { get; set; }

        public string htmlFor { get; set; }

        public string type { get; set; }

        public string text { get; set; }
    }

    /// <summary>The page's head: a script appended to it runs, so it is reported</summary>
    public class StandInHead : HTMLHeadElement
    {
        private readonly StandInBrowser _browser;

        public StandInHead(StandInBrowser browser)
        {
            _browser = browser;
        }

        public IHTMLDOMNode appendChild(IHTMLDOMNode newChild)
        {
            if (newChild is StandInElement element && element.TagName == "script")
                _browser.Report("script " + element.text);
            return newChild;
        }

        public IHTMLDOMNode removeChild(IHTMLDOMNode oldChild) => oldChild;
    }

    public class StandInStyleSheet : IHTMLStyleSheet
    {
        private readonly StandInBrowser _browser;
        private string _cssText;

        public StandInStyleSheet(StandInBrowser browser)
        {
            _browser = browser;
        }

        public string cssText
        {
            get => _cssText;
            set
            {
                _cssText = value;
                _browser.Report("style sheet " + value);
            }
        }
    }

    /// <summary>Elements found by tag name (only the head is looked for)</summary>
    public class StandInCollection : IHTMLElementCollection
    {
        private readonly List<object> _elements;

        public StandInCollection(List<object> elements)
        {
            _elements = elements;
        }

        public int length => _elements.Count;

        public dynamic item(object name, object index) => index is int i && i < _elements.Count ? _elements[i] : null;

        public dynamic tags(object tagName) => new StandInCollection(_elements.FindAll(o => (o is StandInHead && (string)tagName == "head") || (o is StandInElement e && e.TagName == (string)tagName)));
    }

    /// <summary>The page's frames, each a browser of its own, which IE gives through a site as the plug-in asks for it</summary>
    public class StandInFrames : FramesCollection
    {
        private readonly StandInBrowser[] _frames;

        public StandInFrames(StandInBrowser[] frames)
        {
            _frames = frames;
        }

        public int length => _frames.Length;

        public object item(ref object pvarIndex) => new StandInSite(_frames[(int)pvarIndex]);
    }

    /// <summary>The page's window, to which script (here, the plug-in) may add properties: only bhoMessagePoint is added</summary>
    public class StandInWindow : IHTMLWindow2, IExpando
    {
        public IOmNavigator navigator { get; } = new StandInNavigator();

        /// <summary>What the plug-in puts on <c>window.bhoMessagePoint</c> for the page's script</summary>
        public object bhoMessagePoint { get; set; }

        public PropertyInfo AddProperty(string name) => GetType().GetProperty(name);

        public FieldInfo AddField(string name) => throw new NotSupportedException();
        public MethodInfo AddMethod(string name, Delegate method) => throw new NotSupportedException();
        public void RemoveMember(MemberInfo m) => throw new NotSupportedException();
        public FieldInfo GetField(string name, BindingFlags bindingAttr) => GetType().GetField(name, bindingAttr);
        public FieldInfo[] GetFields(BindingFlags bindingAttr) => GetType().GetFields(bindingAttr);
        public MemberInfo[] GetMember(string name, BindingFlags bindingAttr) => GetType().GetMember(name, bindingAttr);
        public MemberInfo[] GetMembers(BindingFlags bindingAttr) => GetType().GetMembers(bindingAttr);
        public MethodInfo GetMethod(string name, BindingFlags bindingAttr) => GetType().GetMethod(name, bindingAttr);
        public MethodInfo GetMethod(string name, BindingFlags bindingAttr, Binder binder, Type[] types, ParameterModifier[] modifiers) => GetType().GetMethod(name, bindingAttr, binder, types, modifiers);
        public MethodInfo[] GetMethods(BindingFlags bindingAttr) => GetType().GetMethods(bindingAttr);
        public PropertyInfo[] GetProperties(BindingFlags bindingAttr) => GetType().GetProperties(bindingAttr);
        public PropertyInfo GetProperty(string name, BindingFlags bindingAttr) => GetType().GetProperty(name, bindingAttr);
        public PropertyInfo GetProperty(string name, BindingFlags bindingAttr, Binder binder, Type returnType, Type[] types, ParameterModifier[] modifiers) => GetType().GetProperty(name, bindingAttr, binder, returnType, types, modifiers);
        public object InvokeMember(string name, BindingFlags invokeAttr, Binder binder, object target, object[] args, ParameterModifier[] modifiers, CultureInfo culture, string[] namedParameters) => GetType().InvokeMember(name, invokeAttr, binder, target, args, modifiers, culture, namedParameters);
        public Type UnderlyingSystemType => GetType();
    }

    public class StandInNavigator : IOmNavigator
    {
        public string userAgent => "Mozilla/5.0 (Windows NT 10.0; WOW64; Trident/7.0; rv:11.0) like Gecko";
    }
}
