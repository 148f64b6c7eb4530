/* Stand-in for the 3D camera SDK's native library (ObvoToS_API.dll), for Linux/Mono runs of
   BraveTro: only what loading the library calls. BraveTro's Process and ObvoToS classes load it in
   their type initializers (ObvoToS.LoadDll), which also call two Windows loader functions; those
   are mapped here by BraveTro.dll.config and do nothing, as there is no DLL search path to set.
   No camera and no SDK processing routine is provided. */
#include <stdint.h>

/* Version of the SDK API behind the .NET wrapper: none here. */
float GetAPIVersion(void) { return 0.0f; }

/* kernel32 SetDefaultDllDirectories / AddDllDirectory: nothing to configure on this loader. */
int32_t ObvoToS_Standin_SetDefaultDllDirectories(uint32_t flags) { (void)flags; return 1; }
int32_t ObvoToS_Standin_AddDllDirectory(const void *directory) { (void)directory; return 1; }
