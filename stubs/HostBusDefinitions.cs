// Plain stand-in for the host application's bus definitions, which the library is loaded into
// and which are not part of this project. The channel counts are this stand-in's own choice.
namespace Vector.CANalyzer
{
    /// <summary>
    /// Kinds of bus that BusTypeChannels counts.
    /// </summary>
    public enum BusType
    {
        CAN,
        LIN,
        MOST,
        J1708,
        FlexRay,
        Eth,
        Ath,
        KLine,
        AFDX,
        A429
    }

    /// <summary>
    /// Highest number of channels per bus kind.
    /// </summary>
    public static class BusChannelsMax
    {
        public const int MaxCanNo = 16;
        public const int MaxLinNo = 12;
        public const int MaxMOSTNo = 3;
        public const int MaxJ1708No = 5;
        public const int MaxFlexRayNo = 6;
        public const int MaxEthNo = 8;
        public const int MaxAthNo = 7;
        public const int MaxKLineNo = 9;
        public const int MaxAfdxNo = 2;
        public const int MaxA429No = 4;
    }
}
