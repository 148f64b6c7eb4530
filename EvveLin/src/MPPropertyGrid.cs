using System;
using System.Windows.Forms;
using System.Reflection;


namespace EvveLin
{
    class MPPropertyGrid:PropertyGrid
    {
        /// <summary>
        /// Sets the label column to 210 pixels on each layout through child 2's non-public
        /// MoveSplitterTo.
        /// </summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            int width = 210;
            // Mono lays the grid out while its constructor is still adding children, and its grid
            // has no MoveSplitterTo; there the label column keeps its default width.
            if (Controls.Count > 2 && Controls[2].GetType().GetMethod("MoveSplitterTo", BindingFlags.NonPublic | BindingFlags.Instance) != null)
            {
            Control ctrl = Controls[2];

            Type t = ctrl.GetType();
            t.InvokeMember("MoveSplitterTo",
                BindingFlags.InvokeMethod | BindingFlags.NonPublic |
                BindingFlags.Instance,
                null, ctrl, new object[] { width });
            }

            base.OnLayout(e);
        }  
    }
}
