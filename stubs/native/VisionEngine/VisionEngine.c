/* Stand-in for the platform's native vision engine that DALMELIO.Algorithm.Wrapper P/Invokes
   (Vision2D_Interface_C.dll and its siblings; DALMELIO.Algorithm.Wrapper.dll.config maps them to
   this libVisionEngine.so on Mono), for Linux/Mono runs of the algorithm atoms of DALMELIO.Algorithm, DALMELIO.PowerLine and
   DALMELIO.Algorithm.FourSidesSeekCenter: only what creating, running and releasing the atoms the tests run calls. A tool gets a
   handle and its image, regions and settings are accepted; there is no engine behind it, so every
   compute reports the library's failure code (-1), which the wrapper turns into the atom's error. Signatures follow
   DALMELIO.Algorithm.Wrapper's DllImports (a C# ref is a pointer here). */
#include <stdint.h>

typedef void (*LogFunction)(int64_t c);

typedef struct { int32_t Type; int64_t ToolHandle; } ToolPtr;   /* ToolPtr and ELToolPtr_Advanced */
typedef struct { uint8_t *Data; int32_t Size; } String;

#define ENGINE_FAILED (-1)

static int64_t lastHandle = 0;

/* Tool life: each tool gets its own non-zero handle; release clears the caller's handle. */
static int32_t initialize(ToolPtr *tool) { tool->ToolHandle = __atomic_add_fetch(&lastHandle, 1, __ATOMIC_SEQ_CST); return 0; }
static void release(ToolPtr *tool) { tool->ToolHandle = 0; }

int32_t DalreNo_Function_InitializeTool(ToolPtr *tool) { return initialize(tool); }
void DalreNo_Function_ReleaseTool(ToolPtr *tool) { release(tool); }
int32_t DalreNo_Function_InitializeTool_Decoder(ToolPtr *tool) { return initialize(tool); }
void DalreNo_Function_ReleaseTool_Decoder(ToolPtr *tool) { release(tool); }
/* The decoder takes its parameters and deep-learning options like the others; decoding fails, and
   there are no results to release. */
int32_t DalreNo_Function_SetToolParameter_Decoder(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return 0; }
int32_t DalreNo_Function_DecoderTool_EnableDLLocation(ToolPtr tool, uint8_t useFlag, int64_t modelPath, LogFunction log) { (void)tool; (void)useFlag; (void)modelPath; (void)log; return 0; }
int32_t DalreNo_Function_DecoderTool_EnableDLEnhancement(ToolPtr tool, uint8_t useFlag, int64_t modelPath, LogFunction log) { (void)tool; (void)useFlag; (void)modelPath; (void)log; return 0; }
int32_t DalreNo_Function_Compute_Decoder(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return ENGINE_FAILED; }
int32_t DalreNo_Function_ReleaseToolResults_Decoder(int64_t resultHandle) { (void)resultHandle; return 0; }
/* The classification (EL) tool also reports its start-up state, 0 for usable. */
int32_t DalreNo_Function_InitializeELTool_Advanced(String toolName, const char *workDir, int32_t kernel, int32_t *state, ToolPtr *tool, int32_t mode)
{
    (void)toolName; (void)workDir; (void)kernel; (void)mode;
    *state = 0;
    return initialize(tool);
}
void DalreNo_Function_ReleaseELTool_Advanced(ToolPtr *tool) { release(tool); }

/* The 3D tools load the engine's table of error texts when they are created. */
int32_t Ellevel_UNIVERSAL_Function_LoadExceptionTable(const uint8_t *path) { (void)path; return 0; }
int32_t DalreNo_Function_SetLogFunction(int64_t toolHandle, LogFunction log) { (void)toolHandle; (void)log; return 0; }

/* Image, regions and settings are accepted; nothing here uses them. */
typedef struct { int64_t Data; int32_t Type; int32_t Width; int32_t Height; int32_t Stride; } Image;
int32_t DalreNo_Function_SetInputImage(int64_t toolHandle, Image image, LogFunction log) { (void)toolHandle; (void)image; (void)log; return 0; }
int32_t DalreNo_Function_SetRegionParam(int64_t toolHandle, const void *regions, int32_t regionSize, LogFunction log) { (void)toolHandle; (void)regions; (void)regionSize; (void)log; return 0; }
int32_t DalreNo_Function_SetToolParameter(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return 0; }

/* No engine: the computation fails. */
int32_t DalreNo_Function_Compute(ToolPtr tool, int64_t paramHandle, LogFunction log) { (void)tool; (void)paramHandle; (void)log; return ENGINE_FAILED; }
/* Results are released after a failed compute too, when there are none. */
int32_t DalreNo_Function_ReleaseToolResults(int32_t toolType, int64_t resultHandle) { (void)toolType; (void)resultHandle; return 0; }
/* The calibration tools (the N-point fit) fail the same way. */
int32_t DalreNo_Function_CalibrationAndCreateNode(ToolPtr tool, LogFunction log) { (void)tool; (void)log; return ENGINE_FAILED; }

/* The advanced tools (DALMELIO.PowerLine's PowerLine, the engine's line tool EasyLine): created and released like
   the others; the training and run regions, the training parameters and a saved model are
   accepted; training and computing fail. */
typedef struct { float X; float Y; } Point;
typedef struct { float CenterX; float CenterY; float Width; float Height; float Angle; float SkewAngle; } RotRectangle;
typedef struct
{
    Point RoiStartPoint; Point RoiEndPoint; int32_t CaliperNumber; float SearchLength; float ProjectionLength;
    int32_t EdgeTransition; int32_t SmoothSize; int32_t AutoRelocateRoi; int32_t AutoCaliperParameters;
} EasyLineModelParam;

int32_t DalreNo_Function_InitializeTool_Advanced(ToolPtr *tool) { return initialize(tool); }
void DalreNo_Function_ReleaseTool_Advanced(ToolPtr *tool) { release(tool); }
int32_t DalreNo_Function_EasyLineTool_SetTrainModelParameters(ToolPtr tool, EasyLineModelParam param, LogFunction log) { (void)tool; (void)param; (void)log; return 0; }
int32_t DalreNo_Function_EasyLine_SetRunRoi(ToolPtr tool, RotRectangle roi, LogFunction log) { (void)tool; (void)roi; (void)log; return 0; }
int32_t DalreNo_Function_EasyLine_SetModel(ToolPtr tool, float roiCenterX, float roiCenterY, float roiWidth, float roiHeight, float roiAngle,
    float caliperHeight, int32_t numberOfCaliper, int32_t smoothSize, int32_t edgeTransition, int64_t transformData,
    int64_t valueData, int32_t innerValueSize, int32_t middleValueSize, int32_t outerValueSize,
    int64_t profileData, int32_t innerProfileSize, int32_t outerProfileSize, int64_t derivateData, int32_t derivateSize,
    int64_t distData, int32_t distSize, float lineA, float lineB, float lineC, float lineAngle,
    float startX, float startY, float endX, float endY, float centerX, float centerY,
    int64_t pointsData, int32_t pointsSize, int64_t caliperFlagData, int32_t caliperFlagSize, LogFunction log)
{
    (void)tool; (void)roiCenterX; (void)roiCenterY; (void)roiWidth; (void)roiHeight; (void)roiAngle; (void)caliperHeight;
    (void)numberOfCaliper; (void)smoothSize; (void)edgeTransition; (void)transformData; (void)valueData; (void)innerValueSize;
    (void)middleValueSize; (void)outerValueSize; (void)profileData; (void)innerProfileSize; (void)outerProfileSize;
    (void)derivateData; (void)derivateSize; (void)distData; (void)distSize; (void)lineA; (void)lineB; (void)lineC; (void)lineAngle;
    (void)startX; (void)startY; (void)endX; (void)endY; (void)centerX; (void)centerY; (void)pointsData; (void)pointsSize;
    (void)caliperFlagData; (void)caliperFlagSize; (void)log;
    return 0;
}
int32_t DalreNo_Function_EasyLineTool_TrainModel(ToolPtr tool, LogFunction log) { (void)tool; (void)log; return ENGINE_FAILED; }
int32_t DalreNo_Function_Compute_Advanced(ToolPtr tool, LogFunction log) { (void)tool; (void)log; return ENGINE_FAILED; }
