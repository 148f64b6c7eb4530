/*
 * Eight record change kinds, numbered 0 to 7, passed as the mode argument of
 * RecordChangedDelegate.
 */
namespace DALMELIO.Algorithm.Wrapper.Record
{
    public enum RecordChangeMode
    {
        Image,
        ImageSpace,
        AddROI,
        RemoveROI,
        AddResultGraphic,
        RemoveResultGraphic,
        Update,
        PropertyChanged,
    }
}
