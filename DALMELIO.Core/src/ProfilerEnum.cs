/*
 * Holds profiling flags. AuditTrial is 0 and sets no bit, while Performance is 1 and Memory is 2.
 */
using System;

namespace DALMELIO.Core
{
	[Flags]
    public enum ProfilerEnum
    {
        AuditTrial = 0,
        Performance = 1 << 0,
        Memory = 1 << 1
    }
}
