/* Stand-in for the code-reading libraries of the BRADADEX vision library that BelreTra
   P/Invokes (Datacode64 and BarCode64; BelreTra.dll.config maps them to this libBradadex.so on
   Mono), for Linux/Mono runs of DALMELIO.Algorithm's BRADADEX decoder and barcode atoms: only what creating and
   releasing their tools calls. A channel gets a non-zero handle and release clears it; nothing
   here reads codes. Signatures follow BelreTra's DllImports (a C# ref is a pointer here). */
#include <stdint.h>

static intptr_t lastHandle = 0;

static int32_t create(intptr_t *handle) { *handle = __atomic_add_fetch(&lastHandle, 1, __ATOMIC_SEQ_CST); return 0; }
static int32_t release(intptr_t *handle) { *handle = 0; return 0; }

int32_t bradadexDcCreate(intptr_t *handle, const void *param) { (void)param; return create(handle); }
int32_t bradadexDcRelease(intptr_t *handle) { return release(handle); }
int32_t bradadexBcCreate(intptr_t *handle, const void *param) { (void)param; return create(handle); }
int32_t bradadexBcRelease(intptr_t *handle) { return release(handle); }
