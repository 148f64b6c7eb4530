namespace BelreTra.Common.Params
{
    /// <summary>
    /// domain argument of bradadexJudgeImageInfo: 1 asks whether the image carries a domain (mask).
    /// </summary>
    public enum EBradadexImageInfoType
    {
        E_BRADADEX_IMAGE_INFO_MASKED = 1,
    }

    /// <summary>
    /// type argument of bradadexJudgeImageInfo/bradadexGetDomainImage for a one-channel 8-bit image;
    /// the library reports every image that is not three-channel as colour space 4
    /// (see BradadexImage.BradadexGetImageColorSpace), and the other tools pass 4 here.
    /// </summary>
    public enum EBradadexImageType
    {
        E_BRADADEX_IMAGE_TYPE_U8C1 = 4,
    }

    /// <summary>
    /// type argument that asks bradadexGetDomainImage for the domain image; the same value 4 the
    /// other tools pass.
    /// </summary>
    public enum EnumDomainImageFlag
    {
        BRADADEX_GET_DOMAIN_IMG = 4,
    }
}
