/*
 * Managed copy of one native gray-info record, with its byte arrays already read out.
 */
using System;

namespace BradadexStitch.Params
{
    public class BradadexStitchGrayInfoEx
    {
        public int idx;
        public int row;
        public int col;
        public Byte[] meandata;
        public Byte[] rowmeandata;
        public Byte meanval;
    }
}
