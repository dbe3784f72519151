// Stand-in for the CUDLR web console server: on Start it finds every static [Route] and [Command] method,
// listens on http://localhost:Port/ and runs the route that matches a request (on the main thread, in
// Update, when the route asks); GET /console/run?command=NAME ARGS runs a command, "help" lists them.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

namespace CUDLR
{
    [AttributeUsage(AttributeTargets.Method)]
    public class RouteAttribute : Attribute
    {
        public Regex m_route;
        public Regex m_methods;
        public bool m_runOnMainThread;

        public RouteAttribute(string route, string methods = "(GET|HEAD)", bool runOnMainThread = true)
        {
            m_route = new Regex(route);
            m_methods = new Regex(methods);
            m_runOnMainThread = runOnMainThread;
        }
    }

    public class RequestContext
    {
        public HttpListenerRequest Request;
        public Response Response;

        public RequestContext(HttpListenerContext context)
        {
            Request = context.Request;
            Response = new Response { context = context };
        }
    }

    public class Response
    {
        internal HttpListenerContext context;

        /// <summary>Writes the body; a HEAD request gets the headers alone.</summary>
        public void WriteString(string input, string type = "text/plain")
        {
            byte[] data = Encoding.UTF8.GetBytes(input);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            if (context.Request.HttpMethod != "HEAD") context.Response.OutputStream.Write(data, 0, data.Length);
        }
    }

    public class Server : MonoBehaviour
    {
        public int Port = 55055;

        readonly List<(RouteAttribute route, MethodInfo method)> routes = new List<(RouteAttribute, MethodInfo)>();
        readonly Dictionary<string, CommandAttribute> commands = new Dictionary<string, CommandAttribute>();
        readonly ConcurrentQueue<Action> mainThreadWork = new ConcurrentQueue<Action>();

        void Start()
        {
            // Only assemblies that can use the attributes are searched: this one and those that reference it.
            var self = typeof(Server).Assembly;
            var methods = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => a == self || a.GetReferencedAssemblies().Any(n => n.Name == self.GetName().Name))
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            foreach (var method in methods)
            {
                foreach (var route in method.GetCustomAttributes<RouteAttribute>()) routes.Add((route, method));
                foreach (var command in method.GetCustomAttributes<CommandAttribute>())
                {
                    if (method.GetParameters().Length == 0)
                    {
                        var simple = method.CreateDelegate<CommandAttribute.CallbackSimple>();
                        command.m_callback = args => simple();
                    }
                    else
                    {
                        command.m_callback = method.CreateDelegate<CommandAttribute.Callback>();
                    }
                    commands[command.m_command] = command;
                }
            }

            var listener = new HttpListener();
            // Only localhost is bound here, while CUDLR's own server adds a wildcard prefix that
            // accepts the port on every host name.
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    // A browser that goes away mid-answer must not end the game.
                    try { Handle(listener.GetContext()); }
                    catch (HttpListenerException e) { Debug.Log("[CUDLR] " + e.Message); }
                }
            }) { IsBackground = true }.Start();
        }

        void Update()
        {
            while (mainThreadWork.TryDequeue(out var work)) work();
        }

        void Handle(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            if (path == "/console/run")
            {
                var words = (context.Request.QueryString["command"] ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
                string name = words.FirstOrDefault() ?? "";
                if (name == "help")
                {
                    Run(context, false, c => c.Response.WriteString(string.Join("\n", commands.Values.Select(k => k.m_command + ": " + k.m_help))));
                    return;
                }
                if (commands.TryGetValue(name, out var command))
                {
                    Run(context, command.m_runOnMainThread, c => { command.m_callback(words.Skip(1).ToArray()); c.Response.WriteString("> " + string.Join(" ", words)); });
                    return;
                }
            }
            foreach (var (route, method) in routes)
            {
                if (route.m_route.IsMatch(path) && route.m_methods.IsMatch(context.Request.HttpMethod))
                {
                    Run(context, route.m_runOnMainThread, c => method.Invoke(null, new object[] { c }));
                    return;
                }
            }
            context.Response.StatusCode = 404;
            context.Response.Close();
        }

        void Run(HttpListenerContext context, bool onMainThread, Action<RequestContext> action)
        {
            Action work = () =>
            {
                try { action(new RequestContext(context)); }
                catch (Exception e)
                {
                    Debug.Log("[CUDLR] " + (e.InnerException ?? e).Message);
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            };
            if (onMainThread) mainThreadWork.Enqueue(work); else work();
        }
    }
}
