/* Stand-in for the 3D camera SDK's native library (ObvoToS_API.dll), for Linux/Mono runs of
   BraveTro: what loading the library calls, and an SDK instance that holds the exposure and
   trigger settings written to it (the ObvoToS plugin's device writes them through BraveTro).
   BraveTro's Process and ObvoToS classes load it in their type initializers (ObvoToS.LoadDll),
   which also call two Windows loader functions; those are mapped here by BraveTro.dll.config and
   do nothing, as there is no DLL search path to set. No camera and no SDK processing routine is
   provided. */
#include <stdint.h>
#include <stdlib.h>

/* Version of the SDK API behind the .NET wrapper: none here. */
float GetAPIVersion(void) { return 0.0f; }

/* kernel32 SetDefaultDllDirectories / AddDllDirectory: nothing to configure on this loader. */
int32_t ObvoToS_Standin_SetDefaultDllDirectories(uint32_t flags) { (void)flags; return 1; }
int32_t ObvoToS_Standin_AddDllDirectory(const void *directory) { (void)directory; return 1; }

/* ExposureBasicSettingStructType: mode at 0, number, HDR priority and PHDR quality at 4 to 6. */
typedef struct { int32_t mode; uint8_t number, hdrPriority, phdrQuality; } ExposureBasic;

typedef struct
{
    int32_t triggerSource;
    ExposureBasic exposureBasic;
    float intensity2D, intensity3D[3];
} Instance;

void *ObvoToS_Create(int32_t logMedia, int32_t bufferRate) { (void)logMedia; (void)bufferRate; return calloc(1, sizeof(Instance)); }
void ObvoToS_Delete(Instance *p) { free(p); }

/* No camera ever reports state, data, head packs or log lines, so the callbacks are not kept. */
void ObvoToS_SetLogCallBack(Instance *p, void *fn) { (void)p; (void)fn; }
void ObvoToS_SetDeviceStateChangeCallBack(Instance *p, void *fn) { (void)p; (void)fn; }
void ObvoToS_SetDataCallBack(Instance *p, void *fn) { (void)p; (void)fn; }
void ObvoToS_SetHeadPackCallBack(Instance *p, void *fn) { (void)p; (void)fn; }

uint8_t ObvoToS_GetTriggerSource(Instance *p, int32_t *v) { *v = p->triggerSource; return 1; }
uint8_t ObvoToS_SetTriggerSource(Instance *p, int32_t v) { p->triggerSource = v; return 1; }
uint8_t ObvoToS_GetExposureBasicSetting(Instance *p, ExposureBasic *v) { *v = p->exposureBasic; return 1; }
uint8_t ObvoToS_SetExposureBasicSetting(Instance *p, ExposureBasic v) { p->exposureBasic = v; return 1; }
uint8_t ObvoToS_GetExposureIntensity2D(Instance *p, float *v) { *v = p->intensity2D; return 1; }
uint8_t ObvoToS_SetExposureIntensity2D(Instance *p, float v) { p->intensity2D = v; return 1; }
uint8_t ObvoToS_GetExposureIntensity3D_1st(Instance *p, float *v) { *v = p->intensity3D[0]; return 1; }
uint8_t ObvoToS_SetExposureIntensity3D_1st(Instance *p, float v) { p->intensity3D[0] = v; return 1; }
uint8_t ObvoToS_GetExposureIntensity3D_2nd(Instance *p, float *v) { *v = p->intensity3D[1]; return 1; }
uint8_t ObvoToS_SetExposureIntensity3D_2nd(Instance *p, float v) { p->intensity3D[1] = v; return 1; }
uint8_t ObvoToS_GetExposureIntensity3D_3rd(Instance *p, float *v) { *v = p->intensity3D[2]; return 1; }
uint8_t ObvoToS_SetExposureIntensity3D_3rd(Instance *p, float v) { p->intensity3D[2] = v; return 1; }
