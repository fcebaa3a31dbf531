namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// The analog video signal a channel carries: a whole composite signal or one component of an
    /// RGB, Y/C or YPrPb set.
    /// </summary>
    public enum AnalogVideoMode
    {
        Composite,
        RGB_R,
        RGB_G,
        RGB_B,
        YC_Y,
        YC_C,
        YPrPb_Y,
        YPrPb_Pr,
        YPrPb_Pb
    }
}
