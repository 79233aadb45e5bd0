// Stand-in for Microsoft.Owin.StaticFiles (FileServerOptions, UseFileServer) and Microsoft.Owin.FileSystems' PhysicalFileSystem (neither is served): GET/HEAD of files below a folder, a folder's default file.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Owin;
using Microsoft.Owin.FileSystems;
using Microsoft.Owin.StaticFiles;

namespace Microsoft.Owin.FileSystems
{
    public class PhysicalFileSystem
    {
        private readonly string _root;

        public PhysicalFileSystem(string root)
        {
            _root = Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// The full path of a request path ("/a/b.html") inside the root, or null when it leaves the root
        /// </summary>
        internal string Map(string requestPath)
        {
            string relative = requestPath.TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            string full = Path.GetFullPath(Path.Combine(_root, relative));
            return (full + Path.DirectorySeparatorChar).StartsWith(_root, StringComparison.Ordinal) ? full : null;
        }
    }
}

namespace Microsoft.Owin.StaticFiles
{
    public class FileServerOptions
    {
        public PhysicalFileSystem FileSystem { get; set; }
    }

    internal sealed class FileServerMiddleware : OwinMiddleware
    {
        private static readonly string[] DefaultFileNames = { "default.htm", "default.html", "index.htm", "index.html" };
        private readonly FileServerOptions _options;

        public FileServerMiddleware(OwinMiddleware next, FileServerOptions options) : base(next)
        {
            _options = options;
        }

        public override async Task Invoke(IOwinContext context)
        {
            var owinContext = (OwinContext)context;
            var request = owinContext.ListenerContext.Request;
            string method = request.HttpMethod;
            string path = context.Request.Path.Value;
            string full = method == "GET" || method == "HEAD" ? _options.FileSystem?.Map(path) : null;

            if (full != null && Directory.Exists(full))
            {
                if (!path.EndsWith("/"))
                {
                    owinContext.ListenerContext.Response.StatusCode = 301;
                    owinContext.ListenerContext.Response.RedirectLocation = owinContext.BasePath + path + "/" + request.Url.Query;
                    return;
                }

                full = Array.ConvertAll(DefaultFileNames, name => Path.Combine(full, name)).FirstOrDefault(File.Exists);
            }

            if (full == null || !File.Exists(full))
            {
                await Next.Invoke(context).ConfigureAwait(false);
                return;
            }

            var response = owinContext.ListenerContext.Response;
            response.StatusCode = 200;
            response.ContentType = System.Web.MimeMapping.GetMimeMapping(full);
            response.AddHeader("Last-Modified", File.GetLastWriteTimeUtc(full).ToString("R"));
            using (var file = File.OpenRead(full))
            {
                response.ContentLength64 = file.Length;
                if (method == "GET") await file.CopyToAsync(response.OutputStream).ConfigureAwait(false);
            }
        }
    }
}

namespace Owin
{
    public static class FileServerExtensions
    {
        public static IAppBuilder UseFileServer(this IAppBuilder app, FileServerOptions options)
        {
            return ((AppBuilder)app).Add(next => new FileServerMiddleware(next, options));
        }
    }
}
