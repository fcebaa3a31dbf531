/*
 * Maps each Model906Config to a Model906Config element with Description, IP, DataRefreshInterval
 * and Timeout attributes, and back again. These two overrides define the element format behind
 * ConfigRepository's Items, which Configs exposes.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Calvero.WPF.Misc;

namespace Calvero.Model906.Diagnostics.UI.WPF.Common.DataAccess
{
    /// <summary>
    /// The Model 906 cards kept in CardConfigurations.xml.
    /// </summary>
    public class Model906ConfigRepository : ConfigRepository<Model906Config>
    {
        public Model906ConfigRepository(string path) : base(path) { }

        public IEnumerable<Model906Config> Configs { get { return Items; } }

        /// <summary>
        /// The attribute names must match the ones FromXml reads, so the two methods change
        /// together.
        /// </summary>
        protected override XElement ToXml(Model906Config config)
        {
            return new XElement("Model906Config",
                                new XAttribute("Description", config.Description),
                                new XAttribute("IP", config.IP),
                                new XAttribute("DataRefreshInterval", config.DataRefreshInterval),
                                new XAttribute("Timeout", config.Timeout));
        }

        /// <summary>
        /// The int casts throw if DataRefreshInterval or Timeout is missing or not an integer,
        /// while a missing Description or IP just yields null. IP is kept as text.
        /// </summary>
        protected override Model906Config FromXml(XElement element)
        {
            return new Model906Config((string)element.Attribute("Description"),
                                      (string)element.Attribute("IP"),
                                      (int)element.Attribute("DataRefreshInterval"),
                                      (int)element.Attribute("Timeout"));
        }
    }
}
