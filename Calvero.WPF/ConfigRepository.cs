using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Calvero.WPF.Misc
{
    /// <summary>
    /// A list of card configurations kept in an XML file, one element per configuration. A
    /// missing file is an empty list; adds and removes save the file when their flag is on.
    /// </summary>
    public abstract class ConfigRepository<T> where T : class
    {
        private readonly string _path;

        protected ConfigRepository(string path)
        {
            _path = path;
            Items = File.Exists(path)
                ? XDocument.Load(path).Root.Elements().Select(FromXml).ToList()
                : new List<T>();
        }

        public bool SaveRepositoryOnConfigAddition { get; set; }
        public bool SaveRepositoryOnConfigRemoval { get; set; }

        /// <summary>The live configurations, in the order they were added.</summary>
        protected List<T> Items { get; private set; }

        public void AddConfig(T config)
        {
            Items.Add(config);
            if (SaveRepositoryOnConfigAddition) SaveConfigs();
        }

        public void RemoveConfig(T config)
        {
            Items.Remove(config);
            if (SaveRepositoryOnConfigRemoval) SaveConfigs();
        }

        public void SaveConfigs()
        {
            new XDocument(new XElement("Configurations", Items.Select(ToXml))).Save(_path);
        }

        protected abstract XElement ToXml(T config);
        protected abstract T FromXml(XElement element);
    }
}
