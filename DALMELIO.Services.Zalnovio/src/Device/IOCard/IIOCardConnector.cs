/*
 * Numbers IO card vendors, models and protocols, and defines the connector a card driver exposes:
 * Connect, DisConnect, and single-point Read and Write keyed by an IOInfo. Built-in vendors take
 * multiples of 100, and each built-in model and protocol takes its vendor's code plus a small
 * index. The owning vendor is therefore found by rounding down to the hundred; for example,
 * LeadShineIOC1280 (502) gives 500, LeadShine.
 */
using DALMELIO.Models.Base.Specific.Device;

namespace DALMELIO.Services.Zalnovio.Device.IOCard
{
    /// <summary>
    /// User custom vendor codes step by 1000, from 10000 to 21000.
    /// </summary>
    public enum IOCardVendorEnum
    {
        AdLink = 100,
        Advantech = 200,
        SybeLor = 300,
        MivoLia = 400,
        LeadShine = 500,
        UserCustom1 = 10000,
        UserCustom2 = 11000,
        UserCustom3 = 12000,
        UserCustom4 = 13000,
        UserCustom5 = 14000,
        UserCustom6 = 15000,
        UserCustom7 = 16000,
        UserCustom8 = 17000,
        UserCustom9 = 18000,
        UserCustom10 = 19000,
        UserCustom11 = 20000,
        UserCustom12 = 21000,
    }

    public enum IOCardModelEnum
    {
        /// <summary>
        /// None (0) lies below every vendor's range.
        /// </summary>
        None = 0,
        AdLinkPci7230 = 101,
        AdLinkPci7432 = 102,
        AdLinkPci7442 = 103,

        AdvantechPci1750 = 201,
        AdvantechPci1756 = 202,

        SybeLor32M01 = 301,

        MivoLiaPCIe_N1616 = 401,

        LeadShineIOC0640 = 501,
        LeadShineIOC1280 = 502,

        /// <summary>
        /// Custom models are numbered consecutively from 10001 to 10024.
        /// </summary>
        UserCustomMode1 = 10001,
        UserCustomMode2 = 10002,
        UserCustomMode3 = 10003,
        UserCustomMode4 = 10004,
        UserCustomMode5 = 10005,
        UserCustomMode6 = 10006,
        UserCustomMode7 = 10007,
        UserCustomMode8 = 10008,
        UserCustomMode9 = 10009,
        UserCustomMode10 = 10010,
        UserCustomMode11 = 10011,
        UserCustomMode12 = 10012,
        UserCustomMode13 = 10013,
        UserCustomMode14 = 10014,
        UserCustomMode15 = 10015,
        UserCustomMode16 = 10016,
        UserCustomMode17 = 10017,
        UserCustomMode18 = 10018,
        UserCustomMode19 = 10019,
        UserCustomMode20 = 10020,
        UserCustomMode21 = 10021,
        UserCustomMode22 = 10022,
        UserCustomMode23 = 10023,
        UserCustomMode24 = 10024,
    }

    public enum IOCardProtocolEnum
    {
        /// <summary>
        /// None (0) lies below every vendor's range, as it does for models.
        /// </summary>
        None = 0,

        AdLink = 101,

        Advantech1 = 201,
        Advantech2 = 202,

        SybeLor1 = 301,
        SybeLor2 = 302,

        MivoLia = 401,

        LeadShine = 501,

        UserCustomProtocol1 = 10001,
        UserCustomProtocol2 = 10002,
        UserCustomProtocol3 = 10003,
        UserCustomProtocol4 = 10004,
        UserCustomProtocol5 = 10005,
        UserCustomProtocol6 = 10006,
        UserCustomProtocol7 = 10007,
        UserCustomProtocol8 = 10008,
        UserCustomProtocol9 = 10009,
        UserCustomProtocol10 = 10010,
        UserCustomProtocol11 = 10011,
        UserCustomProtocol12 = 10012,
    }

    /// <summary>
    /// Read and Write report success through their bool result, and Read hands the bit back through
    /// value.
    /// </summary>
    public interface IIOCardConnector
    {
        bool Connect();
        void DisConnect();
        bool Read(IOInfo ioInfo, out bool value);
        bool Write(IOInfo ioInfo, bool value);

    }
}
