// Stand-in for Microsoft.Owin.Hosting's WebApp and the Microsoft.Owin.Host.HttpListener server (neither is served): runs a startup class's middleware over an HttpListener.
// Mono's HttpListener does only Basic authentication and takes any password; a Basic user is checked with the domain, as Windows' integrated
// authentication checks it: an LDAP bind as the user through the System.DirectoryServices stand-in (its DIRECTORYSERVICES_* settings).
using System;
using System.DirectoryServices;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Owin;
using Owin;

namespace Microsoft.Owin.Hosting
{
    public static class WebApp
    {
        /// <summary>
        /// Listens at url (e.g. "http://+:8080" or "http://127.0.0.1:8080/base"), runs TStartup.Configuration(IAppBuilder), then serves each request through the chain it built
        /// </summary>
        public static IDisposable Start<TStartup>(string url)
        {
            return new HttpListenerServer(url, builder =>
            {
                object startup = Activator.CreateInstance(typeof(TStartup));
                typeof(TStartup).GetMethod("Configuration", new[] { typeof(IAppBuilder) }).Invoke(startup, new object[] { builder });
            });
        }
    }

    internal sealed class HttpListenerServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly AppBuilder _builder = new AppBuilder();
        private readonly OwinMiddleware _app;
        private readonly string _basePath;

        internal HttpListenerServer(string url, Action<IAppBuilder> configure)
        {
            string prefix = url.EndsWith("/") ? url : url + "/";
            int pathStart = prefix.IndexOf('/', prefix.IndexOf("://", StringComparison.Ordinal) + 3);
            _basePath = prefix.Substring(pathStart).TrimEnd('/');
            _listener.Prefixes.Add(prefix);

            _builder.Properties[typeof(HttpListener).FullName] = _listener;
            configure(_builder);
            _app = _builder.Build();

            _listener.Start();
            Task.Run(AcceptAsync);
        }

        private async Task AcceptAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!_listener.IsListening)
                {
                    return;
                }

                _ = Task.Run(() => ProcessAsync(context));
            }
        }

        private async Task ProcessAsync(HttpListenerContext context)
        {
            try
            {
                if (context.User?.Identity is HttpListenerBasicIdentity basic && !Authenticates(basic))
                {
                    context.Response.StatusCode = 401;
                    context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"\"");
                }
                else
                    await _app.Invoke(new OwinContext(context, _basePath)).ConfigureAwait(false);
            }
            catch (Exception)
            {
                try
                {
                    context.Response.StatusCode = 500;
                }
                catch (InvalidOperationException)
                {
                    // the response had started
                }
            }
            finally
            {
                try
                {
                    context.Response.Close();
                }
                catch (Exception)
                {
                    // the client went away
                }
            }
        }

        /// <summary>
        /// Whether the domain knows the user (Mono's listener gives DOMAIN\name as \name; or a UPN) with that password: reading the domain's root
        /// binds as the user, and the stand-in binds a name that is no DN as the DN of the account with that UPN or sAMAccountName
        /// </summary>
        private static bool Authenticates(HttpListenerBasicIdentity user)
        {
            if (string.IsNullOrEmpty(user.Password))
                return false; // a bind without a password is anonymous
            try
            {
                using (var root = new DirectoryEntry("LDAP://", user.Name, user.Password))
                    return root.Name.Length > 0;
            }
            catch (DirectoryServicesCOMException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (_listener.IsListening) _listener.Stop();
            _listener.Close();
            foreach (IDisposable disposable in _builder.Disposables) disposable.Dispose();
        }
    }
}
