/* Stand-in for the Do3Think camera SDK's native library (DVPCamera.dll), which DVPCameraType
   binds (DVPCameraType.dll.config maps it to this libDVPCamera.so on Mono), for Linux/Mono runs of
   the DALMELIO.Do3Think camera: only what listing and opening a camera calls. No camera is attached:
   a rescan finds none, and opening a camera by its user id fails with the library's failure code
   (-1; only 0 is success). Signatures follow DVPCameraType's DllImports (a C# ref is a pointer here). */
#include <stdbool.h>

#define DVP_OK 0
#define DVP_FAILED (-1)

/* Rescans the attached cameras: none. */
int dvpRefresh(unsigned int *count) { *count = 0; return DVP_OK; }

/* Reads the camera at an index of the last rescan: there is none to read. */
int dvpEnum(unsigned int index, void *cameraInfo) { (void)index; (void)cameraInfo; return DVP_FAILED; }

/* No handle is ever valid, as none is ever opened. */
int dvpIsValid(unsigned int handle, bool *isValid) { (void)handle; *isValid = false; return DVP_OK; }

/* Opens a camera by its user id: no camera has one. */
int dvpOpenByUserId(const char *userId, int mode, unsigned int *handle)
{
    (void)userId; (void)mode;
    *handle = 0;
    return DVP_FAILED;
}
