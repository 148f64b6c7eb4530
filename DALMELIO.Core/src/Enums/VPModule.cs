/*
 * Module names as one enum whose members take consecutive values in declaration order, so each
 * name, including names differing only by case, gets its own number.
 */
namespace DALMELIO.Core.Enums
{
    /// <summary>
    ///     VP模块列表
    /// </summary>
    public enum VPModule
    {
        /// <summary>
        /// Members are implicit starting from Device at 0, so reordering changes every value.
        /// </summary>
        Device, AccountAuthority, Atom, HMI, License, Variable, Recipe, DiagramDesigner, DBManager, ToolBox, Process,
        Signal, ZALNOVIO, Plugin, IServic, Thread, ScreenRecord, About, GlobalSignal, DynamicModule, MergSolution,
        /// <summary>
        /// Device is 0, so MessageBox, last of the first group, is 24 and ALG follows at 25.
        /// </summary>
        MPA, ErrorCode,Alorithm,MessageBox,

        // Further module names callers log under.
        ALG, ALGO, ALGOCNTR, Algorithm, algorithm, ALGORITHM, AlgorithmEditor, AlgorithmEngine, ALL, ANY,
        /// <summary>
        /// Case variants such as App and APPLICATION are distinct members with distinct values, not
        /// aliases of each other.
        /// </summary>
        App, APPLICATION, ATOM, ATOM_PYTHON_SCRIPT, AtomBase, AtomFramework, Atoms, AtomStep, AutoProcess, Base,
        Build, Calibration, CAM, CAM_TASK, Camera, CAMERA, Camera3D, CAMERA_3D, CC, CognexExt,
        CognexExtWrapper, CogToolChecker, COMMON, Common, COMMUNICATION, Communication, ControlerStepMachine, ControlsRecipe, CORE, Core,
        CoreRecipe, Custom, DataProcess, DB_MANAGER, Default, Define, Designer, DEVICE, DEVICE_00, DEVICE_3DCAMERA,
        EllevelAlgorithm, EQMP, EQUIP, EVRINEX, Fixture, Flow, FlowConfig, FlowPage, FlowProcedure, Framework,
        FRM_SET, FrmServer, FuncBase, Global, Goose, Group, GUI, HAL, HalconTools, Hardware,
        HARDWARE, HardwareMgr, ImageProcessing, Infrastructure, INIT, Instance, IOCard, IOCardPlugin, Lib_Algorithm, Location,
        Log, LVM, MACHINE_3D_CAMERA_ONBOARD, MachineDiagnosis, Main, MAINPAGE, MainUI, Model, Module, MODULE_MAIN,
        /// <summary>
        /// NONE, None and Null are ordinary members with nonzero values; default(VPModule) is
        /// Device, not any of these.
        /// </summary>
        Mote_Driver, NONE, None, Null, PhosKey, PlatformService, PlatformServices, Plc, PLC, PlugInDll,
        Presentation, PROCEDURE, Procedure, Procedure_MemoryStatus, ProcedureAtom, ProcedureDesigner, ProcessUnit, PS, RECIPE, Robot,
        RUNNING, RunningStudio, RunTime, SECS, Service, Services, SolutionGUI, System, SYSTEM, Toolkit,
        UI, UnDefined, Unknow, Unknown, UNKNOWN, UTILITY, V, VAR, VC, ViewModel,
        ViewModels, Vision, VisionDevice, VP, VP_PROCEDURE, VP_STUDIO, VPAlgorithm, VPAtom, VpAtom_AlgorithmCntr, VPCamera3D,
        /// <summary>
        /// New names are best appended after ZalnovioEngine, which leaves every existing value
        /// unchanged.
        /// </summary>
        VpData, VPEngine, VPWrapper, Window, Zalnovio, ZalnovioCfg, ZALNOVIOCore, ZalnovioEngine
    }
}
