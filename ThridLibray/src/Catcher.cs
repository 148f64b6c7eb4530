/*
 * Holds a shared flag that switches strict checking on elsewhere, and Show, which always rethrows
 * a caught exception's message as a new Exception.
 */
using System;
using System.Runtime.InteropServices;

namespace ThridLibray
{
    [ComVisible(true)]
    public class Catcher
    {
        public static bool bThrowExcption = false;
        public static void Show(System.Exception exception)
        {
            throw new System.Exception("Exception caught:\n" + exception.Message);

        }
    }
}
