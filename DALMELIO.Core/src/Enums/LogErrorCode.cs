namespace DALMELIO.Core.Enums
{ 
	/// <summary>
	/// The high bits select the module; for example Recipe codes start at 0x00600000.
	/// </summary>
	public enum LogErrorCode : uint
    {
	    /*
	     * Definition of ZALNOVIO error code, with module segmentation
	     */
	    ZALNOVIOOpertion          = 0x00000000, //If < 0x00100000, it is a ZALNOVIO log.
	    /// <summary>
	    /// Each module owns a block of 0x00100000 codes.
	    /// </summary>
	    License              = 0x00100000,
	    UseAlgorithm         = 0x00200000,
	    FlowPage             = 0x00300000,
	    Atoms                = 0x00400000,
	    Variable             = 0x00500000,
	    Recipe               = 0x00600000,
	    Device               = 0x00700000,
	    HMI                  = 0x00800000,
	    Data                 = 0x00900000,
	    MPA                  = 0x00A00000,
	    User                 = 0x00B00000,
	    Module               = 0x00C00000,
	    Toolbox              = 0x00D00000,
	    Algorithm            = 0x00E00000,
    }
}
