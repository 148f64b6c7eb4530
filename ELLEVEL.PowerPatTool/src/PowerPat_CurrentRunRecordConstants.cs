/*
 * Numbered choices for current-run records; not marked [Flags], though All's 3 equals InputImage
 * plus TrainImage.
 */
namespace ELLEVEL;

public enum PowerPat_CurrentRunRecordConstants
{
	None = 0,
	InputImage = 1,
	TrainImage = 2,
	All = 3
}
