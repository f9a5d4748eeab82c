// Stand-in for SDR#'s radio types (SDRSharp.Radio), which cannot be had here.
namespace SDRSharp.Radio
{
    // Value 0 is not in the host's filter list: callers index that list with (int)FilterType - 1.
    public enum WindowType
    {
        None,
        Hamming,
        Blackman,
        BlackmanHarris4,
        BlackmanHarris7,
        HannPoisson,
        Youssef
    }

    public enum DetectorType
    {
        NFM,
        WFM,
        AM,
        DSB,
        LSB,
        USB,
        CW,
        RAW
    }

    public enum TuningStyle
    {
        Free,
        Sticky,
        CenterMarker,
        UserDefined,
        None
    }
}
