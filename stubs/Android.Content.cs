// Stand-in for Android: Android.Content and Android.Content.PM. Shared preferences are kept as
// Android keeps them, in an XML file per name under the app's data folder.
using System.Xml.Linq;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0
    }

    public class Context
    {
        public string? PackageName => Device.PackageName;

        public ISharedPreferences GetSharedPreferences(string? name, FileCreationMode mode)
        {
            return new SharedPreferences(Path.Combine(Device.DataDirectory, PackageName ?? "", "shared_prefs", name + ".xml"));
        }
    }

    public interface ISharedPreferences
    {
        string? GetString(string? key, string? defValue);
        int GetInt(string? key, int defValue);
        bool GetBoolean(string? key, bool defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string? key, string? value);
        ISharedPreferencesEditor PutInt(string? key, int value);
        ISharedPreferencesEditor PutBoolean(string? key, bool value);
        void Apply();
    }

    /// <summary>
    /// Reads its file at each call, so it sees what any other Context applied; an editor keeps its
    /// changes until Apply writes them.
    /// </summary>
    internal class SharedPreferences : ISharedPreferences, ISharedPreferencesEditor
    {
        private readonly string _path;
        private readonly List<XElement> _changes = new List<XElement>();

        public SharedPreferences(string path)
        {
            _path = path;
        }

        private XElement Load() => File.Exists(_path) ? XElement.Load(_path) : new XElement("map");

        /// <summary>
        /// Keys are found by name alone, whatever type they were stored as, whereas Android throws
        /// ClassCastException when the stored type differs.
        /// </summary>
        private XElement? Find(string? key) => Load().Elements().FirstOrDefault(e => (string?)e.Attribute("name") == key);

        public string? GetString(string? key, string? defValue) => Find(key)?.Value ?? defValue;

        public int GetInt(string? key, int defValue) => (int?)Find(key)?.Attribute("value") ?? defValue;

        public bool GetBoolean(string? key, bool defValue) => (bool?)Find(key)?.Attribute("value") ?? defValue;

        public ISharedPreferencesEditor Edit() => new SharedPreferences(_path);

        /// <summary>
        /// A null value is written as an empty entry, so GetString later gives an empty string; on
        /// Android, putString with null removes the key.
        /// </summary>
        public ISharedPreferencesEditor PutString(string? key, string? value) => Put(new XElement("string", new XAttribute("name", key ?? ""), value));

        public ISharedPreferencesEditor PutInt(string? key, int value) => Put(new XElement("int", new XAttribute("name", key ?? ""), new XAttribute("value", value)));

        public ISharedPreferencesEditor PutBoolean(string? key, bool value) => Put(new XElement("boolean", new XAttribute("name", key ?? ""), new XAttribute("value", value)));

        private ISharedPreferencesEditor Put(XElement entry)
        {
            _changes.Add(entry);
            return this;
        }

        public void Apply()
        {
            var map = Load();
            foreach (var entry in _changes)
            {
                map.Elements().Where(e => (string?)e.Attribute("name") == (string?)entry.Attribute("name")).Remove();
                map.Add(entry);
            }
            _changes.Clear();
            Directory.CreateDirectory(Path.GetDirectoryName(_path)!);
            map.Save(_path);
        }
    }

    public class Intent
    {
        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Android.Net.Uri? Data { get; private set; }

        public Intent SetData(Android.Net.Uri? data)
        {
            Data = data;
            return this;
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission
    {
        Granted = 0,
        Denied = -1
    }
}
