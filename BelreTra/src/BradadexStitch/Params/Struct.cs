using System;

namespace BelreTra.BradadexStitch.Params
{
    /// <summary>
    /// The byte fields limit gray values and differences to 0..255.
    /// </summary>
    public struct BradadexMTStitchResInspect
    {

        public int x1;
        public int y1;
        public int x2;
        public int y2;
        public byte grayVal;
        public byte absdiffWithPanel;
        public byte absdiffWithRow;
    };

    /// <summary>
    /// The four pointers refer to native arrays of per-block start and end percentages, presumably
    /// nx entries for x and ny for y; that memory must outlive the call.
    /// </summary>
    public struct BradadexMTStitchBlockParamT
    {
        public int graydiffWithPanelTh;
        public int graydiffWithRowTh;
        public int nx;
        public int ny;

        public IntPtr ybPercents;//record the y-coordinate start percent value of every block region
        public IntPtr ybPercente;//record the y-coordinate end percent value of every block region
        public IntPtr xbPercents;
        public IntPtr xbPercente;
    };

  

}
