// Stand-in for the ASP.NET host's System.Web.HttpContext (not available on .NET 10):
// only Current and a string-keyed Session, which Permission reads and writes.
// The host (a page, or a test) sets HttpContext.Current.
using System.Collections.Generic;

namespace System.Web
{
    public class HttpContext
    {
        public static HttpContext Current { get; set; }

        public HttpSessionState Session { get; } = new HttpSessionState();
    }

    public class HttpSessionState
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        /// <summary>Null for a key that was never set, as in ASP.NET.</summary>
        public object this[string name]
        {
            get { return _values.TryGetValue(name, out var value) ? value : null; }
            set { _values[name] = value; }
        }
    }
}
