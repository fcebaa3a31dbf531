/*
 * Wraps an arbitrary byte array as formatted data under the single key "Dummy", sized to the
 * array's length.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Calvero.Model907.Diagnostics.Models
{
	[DefaultProperty("RawData")]
	public class DummyResponse : FormattedData
	{
		public DummyResponse(byte[] rawData)
			: base(new Dictionary<string, int>()
			{
				{ "Dummy", rawData.Length }
			})
		{
			_rawData["Dummy"] = rawData;
		}
	}
}
