/*
 * Holds one script line for a side-by-side view: its diff action, its line number (or -1 when the
 * line is absent on that side), and its text.
 */
using System;

namespace DALMELIO.CognexExt.Models.EvrinexCompare
{
    public class CodeLine
    {

        public ReflectionRecordDiffAction Action { get;
            set; }

        public int Index { get; set; }

        public string Code { get; set; }

        public CodeLine(ReflectionRecordDiffAction action, int index, string text) { 
           Action = action;
            Index = index;
            Code = text;
        }
    }
}
