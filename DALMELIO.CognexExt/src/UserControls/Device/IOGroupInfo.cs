namespace DALMELIO.CognexExt.UserControls.Device
{
    /// <summary>A group of eight IO bits shown as one entry of the bit view's list, "start-end".</summary>
    public class IOGroupInfo
    {
        public IOGroupInfo(int startIndex, int endIndex)
        {
            StartIndex = startIndex;
            EndIndex = endIndex;
        }

        public int StartIndex { get; }
        public int EndIndex { get; }

        public override string ToString()
        {
            return $"{StartIndex}-{EndIndex}";
        }
    }
}
