// Stand-in for Prism for Xamarin.Forms (not served here): NavigationParameters, NavigationMode and
// GetNavigationMode().
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    public enum NavigationMode
    {
        Back,
        New,
    }

    public class NavigationParameters
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);

        public NavigationParameters()
        {
        }

        /// <summary>Reads query text "a=b&amp;c=d" (a leading "?" is allowed); the values are strings.</summary>
        public NavigationParameters(string query)
        {
            if (string.IsNullOrEmpty(query))
                return;
            foreach (var pair in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var equals = pair.IndexOf('=');
                var key = Uri.UnescapeDataString(equals < 0 ? pair : pair.Substring(0, equals));
                var value = equals < 0 ? "" : Uri.UnescapeDataString(pair.Substring(equals + 1));
                _values[key] = value;
            }
        }

        /// <summary>The value under the key, or null when there is none.</summary>
        public object this[string key] => _values.TryGetValue(key, out var value) ? value : null;

        /// <summary>Adds the value; a value already under the key is replaced.</summary>
        public void Add(string key, object value) => _values[key] = value;

        public bool ContainsKey(string key) => _values.ContainsKey(key);

        /// <summary>Kept apart from the keys, so ContainsKey and the indexer never see it.</summary>
        internal NavigationMode NavigationMode { get; set; } = NavigationMode.New;

        internal IEnumerable<KeyValuePair<string, object>> Entries => _values;
    }

    public static class NavigationParametersExtensions
    {
        /// <summary>New on the way in, Back on the way back.</summary>
        public static NavigationMode GetNavigationMode(this NavigationParameters parameters) => parameters.NavigationMode;
    }
}
