/* Stand-in for the native 2D vision engine that WelmeFen P/Invokes (Vision2D_Interface_C_VTT.dll,
   Vision2D_Advanced_Interface_C_VTT.dll, Vision_BasicFunctions_VTT.dll; WelmeFen.dll.config maps all
   three to this libVision2D.so), for Linux/Mono runs of the PowerPat, PowerLine and PowerCircle tools:
   only what creating, loading, running and releasing them calls. A tool gets a handle and its settings are
   taken; there is no engine behind it, so every Compute reports the library's failure code (-1,
   which the tools treat as a failed search) and no result is ever produced. Signatures follow
   WelmeFen's DllImports (Cdecl; a C# ref is a pointer here). */
#include <stdint.h>

typedef void (*LogFunction)(int64_t c);

typedef struct { int32_t Type; int64_t ToolHandle; } ToolPtr;   /* ToolPtr and ToolPtr_Advanced */
typedef struct { int64_t Data; int32_t Type; int32_t Width; int32_t Height; int32_t Stride; } Image;
typedef struct { float CenterX, CenterY, Width, Height, Angle, SkewAngle; } RotRectangleParam;
typedef struct { float CenterX, CenterY, Radius, StartAngle, AngleRange; } CircleParam;

#define ENGINE_FAILED (-1)

static int64_t lastHandle = 0;

/* Tool life: each tool gets its own non-zero handle; release clears the caller's handle. */
static int32_t initialize(ToolPtr *tool) { tool->ToolHandle = __atomic_add_fetch(&lastHandle, 1, __ATOMIC_SEQ_CST); return 0; }
static void release(ToolPtr *tool) { tool->ToolHandle = 0; }

int32_t DalreNo_Function_InitializeTool(ToolPtr *tool) { return initialize(tool); }
int32_t DalreNo_Function_InitializeTool_Advanced(ToolPtr *tool) { return initialize(tool); }
void DalreNo_Function_ReleaseTool(ToolPtr *tool) { release(tool); }
void DalreNo_Function_ReleaseTool_Advanced(ToolPtr *tool) { release(tool); }

/* Settings, image and regions are accepted; nothing here uses them. */
void DALRENO_ConfigDumpFile(void) { }
int32_t DalreNo_Function_SetToolParameter(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return 0; }
int32_t DalreNo_Function_SetInputImage(int64_t toolHandle, Image image, LogFunction log) { (void)toolHandle; (void)image; (void)log; return 0; }
int32_t DalreNo_Function_SetRegionParam(int64_t toolHandle, const void *regions, int32_t regionSize, LogFunction log) { (void)toolHandle; (void)regions; (void)regionSize; (void)log; return 0; }
int32_t DalreNo_Function_EasyLine_SetRunRoi(ToolPtr tool, RotRectangleParam roi, LogFunction log) { (void)tool; (void)roi; (void)log; return 0; }
int32_t DalreNo_Function_EasyCircle_SetRunRoi(ToolPtr tool, CircleParam roi, LogFunction log) { (void)tool; (void)roi; (void)log; return 0; }
/* A trained line model handed back to a tool (clone, load) is accepted; its values are not used. */
int32_t DalreNo_Function_EasyLine_SetModel(ToolPtr tool, float roiCenterX, float roiCenterY, float roiWidth, float roiHeight, float roiAngle,
    float caliperHeight, int32_t numberOfCaliper, int32_t smoothSize, int32_t edgeTransation, int64_t transformData, int64_t valuePtr,
    int32_t innerValueVecSize, int32_t middleValueVecSize, int32_t outerValueVecSize, int64_t profilePtr, int32_t innerProfileVecSize,
    int32_t outerProfileVecSize, int64_t derivatePtr, int32_t derivateSize, int64_t distPtr, int32_t distSize, float modelLineA, float modelLineB,
    float modelLineC, float modelLineAngle, float modelLineStartPointX, float modelLineStartPointY, float modelLineEndPointX, float modelLineEndPointY,
    float modelLineCenterPointX, float modelLineCenterPointY, int64_t pointsInModelLinePtr, int32_t pointsInModelLineSize, int64_t caliperFlagData,
    int32_t caliperFlagSize, LogFunction log)
{
    return 0;
}

/* No engine: the search fails. */
int32_t DalreNo_Function_Compute(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return ENGINE_FAILED; }
int32_t DalreNo_Function_Compute_Advanced(ToolPtr tool, LogFunction log) { (void)tool; (void)log; return ENGINE_FAILED; }
