/*
 * Choices for current-run record contents; All ORs InputImage (1) and TrainImage (2), giving 3.
 */
namespace ELLEVEL
{
	public enum PowerLine_CurrentRunRecordConstants
	{
		None,
		InputImage,
		TrainImage,
		All = InputImage | TrainImage
	}
}
