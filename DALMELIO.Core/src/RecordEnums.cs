/*
 * Holds parameter keys: UnKnow is -1, ParamStart is 0 and DataRecordStart is 1000.
 */
namespace DALMELIO.Core
{
	public enum RecordEnums
	{
		UnKnow = -1,
		ParamStart = 0,
        DataRecordStart = 1000
	};
}
