namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Wraps the two raw tables of an SFP, A0 and A2, in an Sfp model.
    /// </summary>
    public static class SfpFactory
    {
        public static Sfp CreateSfp(byte[] rawDataA0, byte[] rawDataA2)
        {
            // Both tables are needed; a missing one gives null, so callers must check the result.
            if (rawDataA0 == null || rawDataA2 == null) return null;
            // The keys must match Sfp's private table names "A0" and "A2".
            return new Sfp { ["A0"] = rawDataA0, ["A2"] = rawDataA2 };
        }
    }
}
