/*
 * Hosts an OpenTK GL surface inside a WinForms user control that renders 3D point-cloud frames,
 * with a settings panel for coloring, polygon mode, lighting and view. A frame enters through one
 * of the Display overloads. Each overload keeps the frame in the slot for its struct type, records
 * that type, rescales through UpdateScale and rebuilds the model through Update3DModel. GL state
 * is prepared in mGlControl_Load, which creates the buffer objects, sets lighting and projection,
 * marks the control loaded and then replays a frame that arrived before loading. Public properties
 * keep the private fields, the matching settings widgets and the GL state in step, and most of
 * them redraw through Update3DModel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Threading;

using OpenTK;
using OpenTK.Graphics;
using OpenTK.Graphics.OpenGL;
using OpenTK.Platform;

using Cudafy.Host;
using Cudafy.Translator;
using Cudafy;

namespace BraveTro
{
    public partial class MPDisplayer3D : UserControl
    {
        public SelPointChangedCallBackType SelPointChangedCallBack;

        #region position变量
        /// <summary>
        /// Gray lookup with one entry per 8-bit intensity from 0 to 255. InitColorArray forces each
        /// entry's alpha to 0.5.
        /// </summary>
        private OpenTK.Graphics.Color4[] m_GrayArr;
        /// <summary>
        /// Depth color lookup with 10001 entries, so index i holds the color at normalized position
        /// i/10000, covering 0 through 1 inclusive. Alpha is also set to 0.5.
        /// </summary>
        private OpenTK.Graphics.Color4[] m_ColorArr;
        /// <summary>
        /// Set only at the end of a successful mGlControl_Load. If GL setup throws, it stays false
        /// and IsLoaded keeps reporting false.
        /// </summary>
        private bool m_Loaded = false;
        private Byte[] m_PointGray = null;
        private Byte[] m_PointRGB = null;
        private bool[] m_PointMask = null;
        private Vector3[] m_PointCloud = null;
        private OpenTK.Graphics.Color4[] m_PointColor = null;
        public Vector3[] m_NormCloud = null;
        private uint[] m_ElementArray = null;
        private uint[] m_ElementArrayDisplay = null;
        private int m_ElementDisplayCount=0;
        /// <summary>
        /// Buffer object names filled by GL.GenBuffers in mGlControl_Load. Until then they hold the
        /// default 0.
        /// </summary>
        private int VboID;
        private int CboID;
        private int NboID;
        private int EboID;
        #endregion
        private bool mDrawLineEnable=false;
        #region line位置变量
        private Vector3[] m_LinePointCloud = null;
        private OpenTK.Graphics.Color4[] m_LineColor = null;
        private uint[] m_ElementArray_line=null;
        /// <summary>
        /// Second set of buffer names, used for the line geometry and generated alongside the point
        /// buffers in mGlControl_Load.
        /// </summary>
        private int VboID_line;
        private int CboID_line;
        private int NboID_line;
        private int EboID_line;
        private uint m_LastSize = 0;
        private float m_DeviceFOV=40;
        private float m_DeviceDx=0.055F;
        #endregion
        private System.Drawing.Point m_LastPos;
        private uint m_Width;
        private uint m_Height;
        private uint m_Size;
        private float m_dzTh;
        private float m_SlopTh;

        /// <summary>
        /// Header of the most recent frame passed to any Display overload, whatever its struct
        /// type.
        /// </summary>
        private HeadPackStructType LastDisplayDataInfo;
        private int LastTextureImageChannelNumber;
        private string mLanguage="en-us";
        /// <summary>
        /// Near clipping distance for SetupViewport's perspective projection. The far plane there
        /// is fixed at 120000.
        /// </summary>
        private float perspectiveNear = 0.1f;
        private bool Display3DDataNoXY = false;

        //创建对应的结构体
        ManagedDataFrameFloat3DStruct m_ManagedDataFrameFloat3D = new ManagedDataFrameFloat3DStruct();
        /// <summary>
        /// Each frame type has its own slot. A Display call overwrites only the slot for its own
        /// type, so the slots of other types keep whatever frame they last received.
        /// </summary>
        ManagedDataFrameFix3DStruct m_ManagedDataFrameFix3D = new ManagedDataFrameFix3DStruct();
        ManagedDataFrameFixZMapStruct m_ManagedDataFrameFixZMap = new ManagedDataFrameFixZMapStruct();
        ManagedDataFrameFixZMapSimpleStruct m_ManagedDataFrameFixZMapSimple = new ManagedDataFrameFixZMapSimpleStruct();
        UnmanagedDataFrameFloat3DStruct m_UnmanagedDataFrameFloat3D = new UnmanagedDataFrameFloat3DStruct();
        UnmanagedDataFrameFix3DStruct m_UnmanagedDataFrameFix3D = new UnmanagedDataFrameFix3DStruct();
        UnmanagedDataFrameFixZMapStruct m_UnmanagedDataFrameFixZMap = new UnmanagedDataFrameFixZMapStruct();
        UnmanagedDataFrameFixZMapSimpleStruct m_UnmanagedDataFrameFixZMapSimple = new UnmanagedDataFrameFixZMapSimpleStruct();

        #region 背景颜色
        /// <summary>
        /// Whether the expand button and the settings tab control are shown; SettingVisible changes
        /// it.
        /// </summary>
        private bool m_SettingVisible = true;
        private System.Drawing.Color m_BackgroundColor = System.Drawing.Color.Black;
        #endregion
        #region 渲染模式


        private MPModelPolygonType m_ModelPolygon = MPModelPolygonType.Fill;
        private MPModelTextureType m_ModelTexture = MPModelTextureType.GrayAndColorDepthMixed;
        private Auxiliary2DType m_TextureImageChannel= Auxiliary2DType.Gray;
        private bool m_UseNormVector = true;
        private bool m_SpecularReflection = true;
        private bool m_TransparentBackGroundSnapshot = true;
        private bool m_EnableDisplayFilter = true;

        /// <summary>
        /// Default depth range for the color scale. With these values UpdateColorValues labels the
        /// six stops -10, -6, -2, 2, 6 and 10.
        /// </summary>
        private float m_ColorDepthImageMin = -10;
        private float m_ColorDepthImageMax = 10;

        private float m_PointLineSize = 1;
        #endregion
        #region 视点控制
        /// <summary>
        /// True while CheckIfNeedUpdateViewMatrix has added its 180 degree Y and Z offsets to the
        /// view matrix. The offset is therefore added once and removed once, rather than piling up
        /// on every frame.
        /// </summary>
        private bool inUsingSpecialViewMatrix = false;
        /// <summary>
        /// Type of the frame last passed to Display, or null if none has arrived yet.
        /// mGlControl_Load uses it to choose which stored frame to replay.
        /// </summary>
        private Type LastRecType = null;
        private float m_LastDeviceFOV = 0;
        private bool needRatio = false;
        private float narrowRatio = 0;
        private ViewMatrixStruct m_ViewMatrix = new ViewMatrixStruct();
       
        private bool IsFirstRender = true;
        private bool m_IsShiftPressed = false;
        private bool m_IsCtrlPressed = false;
        private bool m_IsCapsLockPressed = false;
        private bool m_IsMouseLeftBtnPressed = false;
        private bool m_IsMouseRightBtnPressed = false;
        private DateTime m_LastResizeTime;


        private float m_RotateCnt = 0;
        private float m_RotatePhase = 0;
        private RotateModeEnumType m_RotateMode = RotateModeEnumType.Disabled;
        private float dx;
        private float dy;
        private float tmpx;
        private float tmpy;
        #endregion

        #region 语言
        /// <summary>
        /// Because entries come in English and Chinese pairs, the array length must stay even, and
        /// each English key sits at an even index.
        /// </summary>
        private string[] zh_cnLan = new string[]//以两个一组的方式从 英 中交替存储
        {
            "Expand / Collapse Setting", "展开设置 / 隐藏设置",
            "Color","颜色",
            "Color Depth Range","色谱深度范围",
            "Min:","最小:",
            "Max:","最大:",
            "Apply","应用",
            "Colors","颜色",
            "Background","背景",
            "Too Low","超低",
            "Too High","超高",
            "Stop 0 (min)","谱段0(最小)",
            "Stop 1","谱段1",
            "Stop 2","谱段2",
            "Stop 3","谱段3",
            "Stop 4","谱段4",
            "Stop 5","谱段5",
            "Render","渲染",
            "Texture Mode","纹理模式",
            "Ht.","高度",
            "Mix","混合",
            "Gray","灰度",
            "Chann.","通道",
            "Polygon","多边形",
            "Pnt.","点",
            "Line","线",
            "Fill","填充",
            "Use Norm Vect.","使用法向量",
            "Specular Reflection","镜面反射",
            "Transparent BG Snapshot","截图用透明背景",
            "Enable Display Filter","使用显示过滤",
            "P/L Size:","P/L尺寸",
            "Resolution","分辨率",
            "Set","设置",
            "View","视窗",
            "Rotation","旋转",
            "View Angle","视角",
            "Off","关闭",
            "Spd","速度",
            "Amp","幅度",
            "View and Pose Matrix","视窗与姿态矩阵",
            "Gray Channel","灰度通道",
            "White Channel","白色通道",
            "Red Channel","红色通道",
            "Green Channel","绿色通道",
            "Blue Channel","蓝色通道",
            "RGB Channel","RGB通道"
        };
        Dictionary<string, Dictionary<string, string>> mLanguageDictionary;
        #endregion

        #region 控件
        private GLControl mGlControl;
        private Button SettingsExpandBtn;
        private Button SetRangeBtn;
        private Label MaxLbl;
        private TextBox RangeMaxTbx;
        private Label MinLbl;
        private TextBox RangeMinTbx;
        private RadioButton TextureMixedRbt;
        private RadioButton TextureColorDepthRbt;
        private RadioButton TextureGrayRbt;
        private CheckBox UseNormCkb;
        private GroupBox PolygonGb;
        private RadioButton PolygonFillRbt;
        private RadioButton PolygonPointRbt;
        private RadioButton PolygonLineRbt;
        private GroupBox TextureModeGb;
        private GroupBox RotationGbp;
        private HScrollBar RotateAmplitudeScb;
        private HScrollBar RotateSpeedScb;
        private Label AmpLbl;
        private Label SpdLbl;
        private System.Windows.Forms.Timer RotateTmr;
        private TableLayoutPanel tableLayoutPanel1;
        private TabControl Display3DSettingsTbc;
        private TabPage tabPage1;
        private GroupBox ColorDepthRangeGb;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private GroupBox ColorsGb;
        private TableLayoutPanel tableLayoutPanel2;
        private Label ColorBackgroundLbl;
        private Label BackgroundLbl;
        private Label ColorTooLowLbl;
        private Label TooLowLbl;
        private Label ColorStop0Lbl;
        private Label Stop0Lbl;
        private Label ColorTooHighLbl;
        private Label ColorStop4Lbl;
        private Label ColorStop3Lbl;
        private Label ColorStop2Lbl;
        private Label TooHighLbl;
        private Label Stop4Lbl;
        private Label Stop3Lbl;
        private Label Stop2Lbl;
        private Label ColorStop1Lbl;
        private Label Stop1Lbl;
        private Label Stop5Lbl;
        private Label ColorStop5Lbl;
        private TableLayoutPanel tableLayoutPanel3;
        private CheckBox SpecularReflectionCkb;
        private Button SetSizeBtn;
        private TextBox PointLineSizeTbx;
        private Label PLSizeLbl;
        private GroupBox ViewAndPoseMatrixGb;
        private TableLayoutPanel tableLayoutPanel4;
        private TextBox ORYTbx;
        private TextBox ERYTbx;
        private TextBox YTransTbx;
        private Button SetViewAndPoseBtn;
        private TextBox ORXTbx;
        private TextBox ERXTbx;
        private Label label9;
        private Label label17;
        private Label label18;
        private TextBox XTransTbx;
        private TableLayoutPanel tableLayoutPanel5;
        private RadioButton RotationSwingRbt;
        private RadioButton RotationZRbt;
        private RadioButton RotationOffRbt;
        private CheckBox TransparentBGCkb;
        private GroupBox ResolutionGbp;
        private TableLayoutPanel tableLayoutPanel6;
        private TextBox ResolutionHeightTbx;
        private TextBox ResolutionWidthTbx;
        private Button ResolutionSetBtn;
        private Panel panel1;
        private TextBox ORZTbx;
        private TextBox ERZTbx;
        private TextBox ZoomTbx;
        private CheckBox EnableDisplayFilterCkb;
        private ComboBox TextureImageChannelCbx;
        private Label ChannelLbl;
        private GroupBox ViewGb;
        private TableLayoutPanel RotateAnglePnl;
        private RadioButton RotateAngle1Rtb;
        private RadioButton RotateAngle2Rtb;
        private RadioButton RotateAngle0Rtb;
        #endregion

        public MPDisplayer3D()
        {
            // Both tables are sized to match the loop bounds in InitColorArray, 256 and 10001
            // entries. InitColorArray writes every slot, so it must run after this allocation.
            // BuildLanguage runs before ApplyLanguage.
            m_GrayArr = new OpenTK.Graphics.Color4[256];
            m_ColorArr = new OpenTK.Graphics.Color4[10001];
            InitializeComponent();
            InitColorArray();

            BuildLanguage();
            ApplyLanguage();
        }

        /// <summary>
        /// 是否加载完毕
        /// </summary>
        public bool IsLoaded
        {
            get
            {
                // Reports m_Loaded, which becomes true only after the GL setup in mGlControl_Load
                // finishes without an exception.
                return m_Loaded;
            }
        }

        /// <summary>
        /// 画对话框显示之前调用的函数，用来完成初始化操作
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        private void mGlControl_Load(object sender, EventArgs e)
        {
            // The swatch labels in the settings panel are painted from the current background and
            // Utils' depth color stops before any GL call. They are therefore filled even if GL
            // setup later fails.
            ColorBackgroundLbl.BackColor = m_BackgroundColor;

            ColorTooLowLbl.BackColor = Utils.TooLowColor;
            ColorStop0Lbl.BackColor = Utils.DepthColorStops[0];
            ColorStop1Lbl.BackColor = Utils.DepthColorStops[1];
            ColorStop2Lbl.BackColor = Utils.DepthColorStops[2];
            ColorStop3Lbl.BackColor = Utils.DepthColorStops[3];
            ColorStop4Lbl.BackColor = Utils.DepthColorStops[4];
            ColorStop5Lbl.BackColor = Utils.DepthColorStops[5];
            ColorTooHighLbl.BackColor = Utils.TooHighColor;
            PointLineSizeTbx.Text = m_PointLineSize.ToString();
            // The method carries HandleProcessCorruptedStateExceptions, so this catch can also
            // receive corrupted-state exceptions, such as access violations raised inside the
            // graphics driver. On .NET Framework these are otherwise not delivered to managed
            // catch blocks.
            try
            {
                // The background is applied here as well as in the BackgroundColor setter, so a
                // color assigned before loading still takes effect.
                GL.ClearColor(m_BackgroundColor);
                GL.Enable(EnableCap.DepthTest);
                GL.DepthRange(0, 5000);
                // Only the later Lequal call stays in effect, so a fragment whose depth equals the
                // stored value still passes the depth test.
                GL.DepthFunc(DepthFunction.Less);
                GL.DepthFunc(DepthFunction.Lequal);

                // Specular strength is 0.2 when reflection is on and 0 when off. The
                // SpecularReflection setter uses the same values, so both paths give the same
                // look.
                if (m_SpecularReflection)
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new OpenTK.Graphics.Color4(0.2f, 0.2f, 0.2f, 0.2f));
                else
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new OpenTK.Graphics.Color4(0, 0, 0, 0));
                GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Shininess, new OpenTK.Graphics.Color4(50f, 50f, 50f, 50f));
                // With ColorMaterial enabled, per-vertex colors drive the material's ambient and
                // diffuse terms. The gray and depth colors therefore show through the lighting.
                GL.Enable(EnableCap.ColorMaterial);
                GL.PolygonMode(MaterialFace.FrontAndBack, PolygonMode.Fill);
                GL.Enable(EnableCap.Lighting);
                GL.Enable(EnableCap.Light0);
                // Byte components are divided by 255, so this ambient light is about 0.2 gray at
                // full alpha.
                GL.Light(LightName.Light0, LightParameter.Ambient, new OpenTK.Graphics.Color4((Byte)(50), (Byte)(50), (Byte)(50), (Byte)(255)));
                GL.ShadeModel(ShadingModel.Smooth);
                
                // Eight buffer names are created: four for the point model, and four with the
                // _line suffix for line drawing.
                GL.GenBuffers(1, out VboID);
                GL.GenBuffers(1, out NboID);
                GL.GenBuffers(1, out CboID);
                GL.GenBuffers(1, out EboID);
                GL.GenBuffers(1, out VboID_line);
                GL.GenBuffers(1, out NboID_line);
                GL.GenBuffers(1, out CboID_line);
                GL.GenBuffers(1, out EboID_line);
                
                // Sets the viewport and projection for the control's size at load time.
                SetupViewport();

                // Syncs the texture radio buttons with the field. A value outside these three
                // cases leaves the buttons as they were.
                switch(m_ModelTexture)
                {
                    case MPModelTextureType.GrayImage:
                        TextureGrayRbt.Checked = true; break;
                    case MPModelTextureType.ColorDepthImage:
                        TextureColorDepthRbt.Checked = true; break;
                    case MPModelTextureType.GrayAndColorDepthMixed:
                        TextureMixedRbt.Checked = true; break;
                }
                RangeMinTbx.Text = m_ColorDepthImageMin.ToString();
                RangeMaxTbx.Text = m_ColorDepthImageMax.ToString();
                // Marked loaded only after every GL object and state change above has succeeded.
                m_Loaded = true;

                // A frame that reached Display before loading is shown now. Only the Float3D and
                // Fix3D managed and unmanaged types are matched here; a ZMap frame is not replayed
                // at this point.
                if(LastRecType!=null)
                {
                    if (LastRecType == typeof(ManagedDataFrameFloat3DStruct))
                        Display(m_ManagedDataFrameFloat3D);
                    else if (LastRecType == typeof(ManagedDataFrameFix3DStruct))
                        Display(m_ManagedDataFrameFix3D);
                    else if (LastRecType == typeof(UnmanagedDataFrameFloat3DStruct))
                        Display(m_UnmanagedDataFrameFloat3D);
                    else if (LastRecType == typeof(UnmanagedDataFrameFix3DStruct))
                        Display(m_UnmanagedDataFrameFix3D);
                }

            }
            catch
            {
                // Any failure in the setup above lands here, and the control then stays in the
                // not-loaded state.
                MessageBox.Show("3D model display error, please make sure that the driver of graphics card card (including CPU integrated) has been installed correctly.");
            }
        }


        private void SetupViewport()
        {
            // Maps the viewport to the whole GL control. It then loads a perspective with a PI/4
            // (45 degree) vertical field of view. For an 800 by 600 control the aspect ratio is
            // 800/600, about 1.333.
            GL.Viewport(0, 0, mGlControl.Width, mGlControl.Height);

            double aspect_ratio = mGlControl.Width / (double)mGlControl.Height;
            OpenTK.Matrix4 perspective = OpenTK.Matrix4.CreatePerspectiveFieldOfView((float)(Math.PI / 4), (float)aspect_ratio, perspectiveNear, 120000f);
            // The matrix mode is left on Projection after this, so code that later sets the model
            // view must switch modes first.
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadMatrix(ref perspective);
        }

        /// <summary>
        /// 初始化颜色数组
        /// </summary>
        private void InitColorArray()
        {
            for (int i = 0; i < 256; i++)
            {
                // Gray entry i gets red, green and blue of i/255, so entry 128 is about 0.502
                // gray. The byte alpha is then overwritten with 0.5.
                m_GrayArr[i] = new Color4((byte)i, (byte)i, (byte)i, (byte)i);
                m_GrayArr[i].A = 0.5f;
            }

            // The loop runs to 10000 inclusive so all 10001 slots are filled. Entry i takes
            // Utils.GetDepthColor(i/10000), so entry 2500 holds the color at a quarter of the
            // scale.
            for (int i = 0; i <= 10000; i++)
            {
                m_ColorArr[i] = Utils.GetDepthColor((float)i / 10000);
                m_ColorArr[i].A = 0.5f;
            }
        }

        /// <summary>
        /// 配置窗口是否可见
        /// </summary>
        public bool SettingVisible
        {
            get
            {
                return m_SettingVisible;
            }
            set
            {
                // An unchanged value returns early and skips the visibility round trip below.
                if (m_SettingVisible == value) return;

                m_SettingVisible = value;
                SettingsExpandBtn.Visible = value;
                Display3DSettingsTbc.Visible = value;

                // Flips Visible twice, so the net visibility is unchanged. The control is hidden
                // and shown again after the settings area has been shown or hidden.
                this.Visible = !this.Visible;
                this.Visible = !this.Visible;
            }
        }
        /// <summary>
        /// 背景颜色
        /// </summary>
        public System.Drawing.Color BackgroundColor
        {
            get
            {
                return m_BackgroundColor;
            }
            set
            {
                // No equality check here, so every assignment updates the swatch and the GL clear
                // color, then redraws.
                m_BackgroundColor = value;

                ColorBackgroundLbl.BackColor = value;
                GL.ClearColor(value);
                Update3DModel();
            }
        }
        /// <summary>
        /// 设置模型显示模式
        /// </summary>
        public MPModelPolygonType ModelPolygon
        {
            get
            {
                return m_ModelPolygon;
            }
            set
            {
                // The radio button is checked before the field is stored. There is no early
                // return, so Update3DModel runs even when the value is unchanged.
                switch (value)
                {
                    case MPModelPolygonType.Point:
                        PolygonPointRbt.Checked = true; break;
                    case MPModelPolygonType.Line:
                        PolygonLineRbt.Checked = true; break;
                    case MPModelPolygonType.Fill:
                        PolygonFillRbt.Checked = true; break;
                }

                m_ModelPolygon = value;
                Update3DModel();
            }
        }

        public MPModelTextureType ModelTexture
        {
            get
            {
                return m_ModelTexture;
            }
            set
            {
                // Same pattern as ModelPolygon: the texture radio buttons are synced first, then
                // the field is stored and the model redrawn on every assignment.
                switch (value)
                {
                    case MPModelTextureType.GrayImage:
                        TextureGrayRbt.Checked = true; break;
                    case MPModelTextureType.ColorDepthImage:
                        TextureColorDepthRbt.Checked = true; break;
                    case MPModelTextureType.GrayAndColorDepthMixed:
                        TextureMixedRbt.Checked = true; break;
                }
                m_ModelTexture = value;
                Update3DModel();
            }
        }


        public Auxiliary2DType TextureImageChannel
        {
            get
            {
                return m_TextureImageChannel;
            }
            set
            {
                // Setting the current channel again returns early, so the color correction and
                // redraw below happen only on a real change.
                if (m_TextureImageChannel == value) return;
                
                m_TextureImageChannel = value;
                SetTextureImageChannel();//修正颜色
                Update3DModel();//通道变化后需要刷新GUI界面
            }
        }

        public bool UseNormVector
        {
            get
            {
                return m_UseNormVector;
            }
            set
            {
                // Returns early on the same value; otherwise it mirrors the value into the
                // checkbox and rebuilds the model.
                if (m_UseNormVector == value) return;
                UseNormCkb.Checked = value;

                m_UseNormVector = value;
                Update3DModel();
            }
        }

        public bool SpecularReflection
        {
            get
            {
                return m_SpecularReflection;
            }
            set
            {
                if (m_SpecularReflection == value) return;
                SpecularReflectionCkb.Checked = value;

                m_SpecularReflection = value;
                // ColorMaterial is enabled again before the specular term changes. The values 0.2
                // and 0 match those used in mGlControl_Load.
                GL.Enable(EnableCap.ColorMaterial);
                if (value)
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new OpenTK.Graphics.Color4(0.2f, 0.2f, 0.2f, 0.2f));
                else
                    GL.Material(MaterialFace.FrontAndBack, MaterialParameter.Specular, new OpenTK.Graphics.Color4(0f, 0f, 0f, 0f));
                Update3DModel();
            }
        }

        public bool TransparentBackGroundSnapshot
        {
            get
            {
                return m_TransparentBackGroundSnapshot;
            }
            set
            {
                // Unlike the other toggles, this setter only stores the flag and ticks the
                // checkbox. It does not call Update3DModel.
                if (m_TransparentBackGroundSnapshot == value) return;
                TransparentBGCkb.Checked = value;
                m_TransparentBackGroundSnapshot = value;
            }
        }

        public bool EnableDisplayFilter
        {
            get
            {
                return m_EnableDisplayFilter;
            }
            set
            {
                // A changed filter flag is mirrored into its checkbox and triggers a full
                // Update3DModel.
                if (m_EnableDisplayFilter == value) return;
                EnableDisplayFilterCkb.Checked = value;
                m_EnableDisplayFilter = value;
                Update3DModel();
            }
        }

        public float ColorDepthImageMin
        {
            get
            {
                return m_ColorDepthImageMin;
            }
            set
            {
                // Only a changed minimum does anything. It rebuilds both color tables from their
                // fixed 0..1 positions, rewrites the text box with three decimals and relabels the
                // stops. No Update3DModel call is made here.
                if (m_ColorDepthImageMin != value)
                {
                    m_ColorDepthImageMin = value;
                    InitColorArray();
                    RangeMinTbx.Text = value.ToString("F3");
                    UpdateColorValues();
                }
            }
        }

        public float ColorDepthImageMax
        {
            get
            {
                return m_ColorDepthImageMax;
            }
            set
            {
                // Mirrors ColorDepthImageMin for the upper bound. For example, setting 20 with the
                // default minimum of -10 gives a step of 6 and stop labels -10, -4, 2, 8, 14 and
                // 20.
                if (m_ColorDepthImageMax != value)
                {
                    m_ColorDepthImageMax = value;
                    InitColorArray();
                    RangeMaxTbx.Text = value.ToString("F3");
                    UpdateColorValues();
                }
            }
        }

        public bool DrawLineEnable
        {
            get { return mDrawLineEnable; }
            // Plain flag; unlike most setters here it neither checks for a change nor redraws.
            set { mDrawLineEnable = value; }
        }

        public float PointLineSize
        {
            get
            {
                return m_PointLineSize;
            }
            set
            {
                // Point size and line width share one value, so GL.PointSize and GL.LineWidth
                // change together before the redraw. Assigning the current value does nothing.
                if (m_PointLineSize != value)
                {
                    m_PointLineSize = value;
                    PointLineSizeTbx.Text = value.ToString();
                    GL.PointSize(value);
                    GL.LineWidth(value);
                    Update3DModel();
                }
            }
        }
        #region 更新最大最小值
        /// <summary>
        /// 更新最大最小值
        /// </summary>
        private void UpdateColorValues()
        {
            // Splits the range into five equal steps for six stops. With a minimum of 0 and a
            // maximum of 1 the step is 0.2, and the labels read 0, 0.2, 0.4, 0.6, 0.8 and 1.
            float step = (m_ColorDepthImageMax - m_ColorDepthImageMin) / 5;
            // Formatting with F3 and parsing back rounds to three decimals and drops trailing
            // zeros, so 1.23456 shows as 1.235 and -6.000 as -6. Both calls use the current
            // culture, so the round trip stays consistent.
            ColorStop0Lbl.Text = float.Parse(m_ColorDepthImageMin.ToString("F3")).ToString();
            ColorStop1Lbl.Text = float.Parse((m_ColorDepthImageMin + step).ToString("F3")).ToString();
            ColorStop2Lbl.Text = float.Parse((m_ColorDepthImageMin + step * 2).ToString("F3")).ToString();
            ColorStop3Lbl.Text = float.Parse((m_ColorDepthImageMin + step * 3).ToString("F3")).ToString();
            ColorStop4Lbl.Text = float.Parse((m_ColorDepthImageMin + step * 4).ToString("F3")).ToString();
            ColorStop5Lbl.Text = float.Parse(m_ColorDepthImageMax.ToString("F3")).ToString();
        }
        #endregion

        #region 是否需要旋转180度
        /// <summary>
        /// 是否需要旋转180度
        /// </summary>
        private bool CheckIfNeedRotate(HeadPackStructType frameInfo)
        {
            CalibParamStructType calibParam = frameInfo.CalibParam;

            // True only when the calibration rotation is exactly the identity matrix and the
            // translation is exactly zero. Any other value, even tiny float noise, gives false.
            bool NeedRotate = (calibParam.CR00 == 1) && (calibParam.CR01 == 0) && (calibParam.CR02 == 0)
                && (calibParam.CR10 == 0) && (calibParam.CR11 == 1) && (calibParam.CR12 == 0)
                && (calibParam.CR20 == 0) && (calibParam.CR21 == 0) && (calibParam.CR22 == 1)
                && (calibParam.CT0 == 0) && (calibParam.CT1 == 0) && (calibParam.CT2 == 0);

            return NeedRotate;
        }
        #endregion

        private void CheckIfNeedUpdateViewMatrix(HeadPackStructType frameInfo)
        {
            ViewMatrixStruct ViewMatrix;
            
            // The special orientation applies for either of the two listed device names, or when
            // CheckIfNeedRotate sees an identity calibration.
            if (
                (frameInfo.DeviceInfo.DeviceName == "Sizector-S1622100L") ||
                (frameInfo.DeviceInfo.DeviceName == "Sizector-S1623000L") ||
                CheckIfNeedRotate(frameInfo)
                )
            {
                // The flag makes this one-shot. It adds 180 to the object Y and Z rotations once
                // on entering the special case, so consecutive frames that match keep the view
                // where it is.
                if (!inUsingSpecialViewMatrix)
                {
                    ViewMatrix = m_ViewMatrix;
                    ViewMatrix.ObjYRotDeg += 180;
                    ViewMatrix.ObjZRotDeg += 180;
                    this.ViewMatrix = ViewMatrix;
                    inUsingSpecialViewMatrix = true;
                }
            }
            else
            {
                // Leaving the special case subtracts the same 180 degrees once, bringing the Y and
                // Z rotations back to where they were before the offset.
                if (inUsingSpecialViewMatrix)
                {
                    ViewMatrix = m_ViewMatrix;
                    ViewMatrix.ObjYRotDeg -= 180;
                    ViewMatrix.ObjZRotDeg -= 180;
                    this.ViewMatrix = ViewMatrix;
                    inUsingSpecialViewMatrix = false;
                }
            }

        }

        #region 显示帧
        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(ManagedDataFrameFloat3DStruct DataFrame)
        {
            // Stores the frame and its type, so mGlControl_Load can replay it if loading has not
            // happened yet. It then rescales from the frame's pixel resolution and device X and Y
            // maxima before rebuilding the model.
            m_ManagedDataFrameFloat3D = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(ManagedDataFrameFloat3DStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(ManagedDataFrameFix3DStruct DataFrame)
        {
            // Same sequence as the other overloads, for ManagedDataFrameFix3DStruct frames;
            // mGlControl_Load also replays this type.
            m_ManagedDataFrameFix3D = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(ManagedDataFrameFix3DStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(ManagedDataFrameFixZMapStruct DataFrame)
        {
            // ZMap frames follow the same steps, but this type is not among those mGlControl_Load
            // replays.
            m_ManagedDataFrameFixZMap = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(ManagedDataFrameFixZMapStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }
        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(ManagedDataFrameFixZMapSimpleStruct DataFrame)
        {
            m_ManagedDataFrameFixZMapSimple = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(ManagedDataFrameFixZMapSimpleStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(UnmanagedDataFrameFloat3DStruct DataFrame)
        {
            // Unmanaged Float3D frames are stored and shown the same way, and are also replayed
            // after loading.
            m_UnmanagedDataFrameFloat3D = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(UnmanagedDataFrameFloat3DStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(UnmanagedDataFrameFix3DStruct DataFrame)
        {
            m_UnmanagedDataFrameFix3D = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(UnmanagedDataFrameFix3DStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(UnmanagedDataFrameFixZMapStruct DataFrame)
        {
            m_UnmanagedDataFrameFixZMap = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(UnmanagedDataFrameFixZMapStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }

        /// <summary>
        /// 显示帧
        /// </summary>
        /// <param name="DataFrame">帧</param>
        public void Display(UnmanagedDataFrameFixZMapSimpleStruct DataFrame)
        {
            m_UnmanagedDataFrameFixZMapSimple = DataFrame;
            LastDisplayDataInfo = DataFrame.FrameInfo;
            LastRecType = typeof(UnmanagedDataFrameFixZMapSimpleStruct);
            UpdateScale(DataFrame.FrameInfo.DataInfo.XPixResolution, DataFrame.FrameInfo.DataInfo.YPixResolution, DataFrame.FrameInfo.DeviceInfo.XMax, DataFrame.FrameInfo.DeviceInfo.YMax);
            Update3DModel();
        }
        #endregion


        #region 手动刷新
        /// <summary>
        /// 手动刷新
        /// </summary>
        public void Refresh()
        {
            // Only marks the GL surface for repainting through Invalidate, so the drawing happens
            // on its next paint rather than immediately. The rest of the control is not
            // invalidated here.
            mGlControl.Invalidate();
        }
        #endregion
    }

}
