// Stand-in for the camera vendor's .NET layer (CLIDelegate.dll, namespace CLIDelegate): the event
// data of its YUV conversion thread, which ThridLibray only names in an interface.
using System;

namespace CLIDelegate
{
    public class YUVConvertEvetnArgs : EventArgs { }
}
