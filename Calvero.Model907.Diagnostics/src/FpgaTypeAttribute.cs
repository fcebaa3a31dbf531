/*
 * Attribute that records a type, and throws ArgumentException at construction for any type not
 * implementing IFpga.
 */
using System;

namespace Calvero.Model907.Diagnostics.Models
{
	public class FpgaTypeAttribute : Attribute
	{
		public FpgaTypeAttribute(Type fpgaType)
		{
			if (fpgaType.GetInterface(typeof(IFpga).FullName) == null)
			{
				throw new ArgumentException("fpgaType must implement IFpga");
			}

			FpgaType = fpgaType;
		}

		public Type FpgaType { get; private set; }
	}
}
