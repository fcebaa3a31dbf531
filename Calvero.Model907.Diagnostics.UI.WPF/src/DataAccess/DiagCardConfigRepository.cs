/*
 * Maps each DiagCardConfig to one DiagCardConfig XML element with five attributes and back again;
 * the element ToXml builds is the shape FromXml expects, so an attribute renamed in one method
 * must be renamed in the other.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using Calvero.WPF.Misc;

namespace Calvero.Model907.Diagnostics.UI.WPF.Common.DataAccess
{
    /// <summary>
    /// The Model 907 diagnostic cards kept in DiagnosticCardConfigurations.xml.
    /// </summary>
    public class DiagCardConfigRepository : ConfigRepository<DiagCardConfig>
    {
        public DiagCardConfigRepository(string path) : base(path) { }

        /// <summary>The live configurations; an IP set on one is written by SaveConfigs.</summary>
        public IEnumerable<DiagCardConfig> DiagCardConfigs { get { return Items; } }

        protected override XElement ToXml(DiagCardConfig config)
        {
            // XAttribute rejects a null value, so a config whose Description or IP is null cannot
            // be turned into XML.
            return new XElement("DiagCardConfig",
                                new XAttribute("Description", config.Description),
                                new XAttribute("IP", config.IP),
                                new XAttribute("DataRefreshInterval", config.DataRefreshInterval),
                                new XAttribute("Timeout", config.Timeout),
                                new XAttribute("AutoConnectEnabled", config.AutoConnectEnabled));
        }

        protected override DiagCardConfig FromXml(XElement element)
        {
            // The string casts give null for a missing attribute, but the int and bool casts throw
            // when the attribute is missing or its text is not a valid number or boolean.
            return new DiagCardConfig((string)element.Attribute("Description"),
                                      (string)element.Attribute("IP"),
                                      (int)element.Attribute("DataRefreshInterval"),
                                      (int)element.Attribute("Timeout"),
                                      (bool)element.Attribute("AutoConnectEnabled"));
        }
    }
}
