/* Stand-in for the code-reading libraries of the BRADADEX vision library that BelreTra
   P/Invokes (Datacode64 and BarCode64; BelreTra.dll.config maps them to this libBradadex.so on
   Mono), for Linux/Mono runs of DALMELIO.Algorithm's BRADADEX decoder and barcode atoms: only what creating and
   releasing their tools calls. A channel gets a non-zero handle and release clears it; nothing
   here reads codes. Signatures follow BelreTra's DllImports (a C# ref is a pointer here).
   For BelreTra's tests also the variation model's create (BradadexPatInspect64; a width or height
   below 1 fails with the image-size code) and the error text (bradadexGetErrorInfo of
   MvsFilters64). */
#include <stdint.h>

static intptr_t lastHandle = 0;

static int32_t create(intptr_t *handle) { *handle = __atomic_add_fetch(&lastHandle, 1, __ATOMIC_SEQ_CST); return 0; }
static int32_t release(intptr_t *handle) { *handle = 0; return 0; }

int32_t bradadexDcCreate(intptr_t *handle, const void *param) { (void)param; return create(handle); }
int32_t bradadexDcRelease(intptr_t *handle) { return release(handle); }
int32_t bradadexBcCreate(intptr_t *handle, const void *param) { (void)param; return create(handle); }
int32_t bradadexBcRelease(intptr_t *handle) { return release(handle); }

typedef struct { int32_t imgWidth, imgHeight; char mode[256]; int32_t reserve[30]; } VariationChannelParam;
int32_t bradadexCreateVariationModel(intptr_t *handle, const VariationChannelParam *param)
{ return param->imgWidth < 1 || param->imgHeight < 1 ? -1104 : create(handle); }
int32_t bradadexGetErrorInfo(int32_t code, const char **info) { (void)code; *info = "stand-in error"; return 0; }
