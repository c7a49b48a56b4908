// Stand-in for Silverlight's System.Windows.Browser: the bridge between a Silverlight control and
// the HTML page (CRM form) that hosts it. The host lays out the page's objects with SetProperty;
// a page function is a property whose value is a Func<object[], object>.
using System;
using System.Collections.Generic;

namespace System.Windows.Browser
{
    public class ScriptObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public object GetProperty(string name)
        {
            return properties.TryGetValue(name, out var value) ? value : null;
        }

        public object GetProperty(int index)
        {
            return GetProperty(index.ToString());
        }

        public void SetProperty(string name, object value)
        {
            properties[name] = value;
        }

        public object Invoke(string name, params object[] args)
        {
            if (GetProperty(name) is Func<object[], object> function)
            {
                return function(args);
            }
            throw new InvalidOperationException("Failed to Invoke: " + name + ".");
        }
    }

    public sealed class HtmlWindow : ScriptObject
    {
    }

    public static class HtmlPage
    {
        /// <summary>The page's window; the host sets a new one to load another page.</summary>
        public static HtmlWindow Window { get; set; } = new HtmlWindow();
    }
}
