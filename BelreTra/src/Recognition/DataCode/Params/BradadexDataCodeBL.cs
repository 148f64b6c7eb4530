using BelreTra.Common.Params;

namespace BelreTra.Recognition.DataCode.Params
{
    /// <summary>
    /// 二维码算法参数信息基类
    /// </summary>
    public class BradadexDataCodeBL
    {
        /// <summary>
        /// 最大返回的识别结果信息个数
        /// <summary>
        public int BRADADEX_DC_MAX_CODE = 100;

        /// <summary>
        ///最大返回的识别结果单个信息长度
        /// <summary>
        public int BRADADEX_DC_MAX_CODE_DATA = 4000;

        /// <summary>
        /// 最大扫描线数
        /// <summary>
        public int BRADADEX_MAX_SCAN_LINES = 1000;

        /// <summary>
        ///  最大训练图像计数
        /// <summary>
        public int BRADADEX_MAX_TRAIN_IMGS = 10;

        /// <summary>
        /// dm码类型标记
        /// <summary>
        public int BRADADEX_DM = 1;

        /// <summary>
        /// qr码类型标记
        /// <summary>
        public int BRADADEX_QR = 2;

        /// <summary>
        /// vc码类型标记
        /// <summary>
        public int BRADADEX_VC = 4;

        /// <summary>
        /// mqr码类型标记
        /// <summary>
        public int BRADADEX_MQR = 8;

        /// <summary>
        /// pdf417码类型标记
        /// <summary>
        public int BRADADEX_PDF417 = 16;

        /// <summary>
        /// QR_M1码类型标记
        /// <summary>
        public int BRADADEX_QR_M1 = 32;

        /// <summary>
        /// 极性选任意
        /// <summary>
        public int BRADADEX_DC_POLAR_ANY = 0X00000000;

        /// <summary>
        /// 极性选暗白
        /// <summary>
        public int BRADADEX_DC_POLAR_DARK_ON_LIGHT = 1;

        /// <summary>
        /// 极性选白暗
        /// <summary>
        public int BRADADEX_DC_POLAR_LIGHT_ON_DARK = 2;

        /// <summary>
        /// 镜像选全部
        /// <summary>
        public int BRADADEX_DC_MIRROR_ANY = 0;

        /// <summary>
        /// 镜像选否
        /// <summary>
        public int BRADADEX_DC_MIRROR_NO = 1;

        /// <summary>
        /// 镜像选是
        /// <summary>
        public int BRADADEX_DC_MIRROR_YES = 2;

        /// <summary>
        /// 标准模式
        /// <summary>
        public int BRADADEX_STANDARD = 1;

        /// <summary>
        /// 点阵模式
        /// <summary>
        public int BRADADEX_DOTMATRIX = 2;

        /// <summary>
        /// 轮廓模式
        /// <summary>
        public int BRADADEX_CONTOUR = 4;

        /// <summary>
        /// 质检功能_DISABLE
        /// <summary>
        public int BRADADEX_DC_QE_TYPE_DISABLE = 0;

        /// <summary>
        /// 质检功能_DPM
        /// <summary>
        public int BRADADEX_DC_QE_TYPE_DPM = 1;

        /// <summary>
        /// 质检功能_ISO15415
        /// <summary>
        public int BRADADEX_DC_QE_TYPE_ISO15415 = 2;

        /// <summary>
        /// 质检功能_SEMI
        /// <summary>
        public int BRADADEX_DC_QE_TYPE_SEMI = 4;

        /// <summary>
        /// 质检功能DPM项_CC 
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_CC = 0x00000001;

        /// <summary>
        /// 质检功能DPM项_CM
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_CM = 0x00000002;

        /// <summary>
        /// 质检功能DPM项_RM
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_RM = 0x00000004;

        /// <summary>
        /// 质检功能DPM项_FPD
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_FPD = 0x00000008;

        /// <summary>
        /// 质检功能DPM项_AN
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_AN = 0x00000010;

        /// <summary>
        /// 质检功能DPM项_GN
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_GN = 0x00000020;

        /// <summary>
        /// 质检功能DPM项_PGH
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_PGH = 0x00000040;

        /// <summary>
        /// 质检功能DPM项_PGV
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_PGV = 0x00000080;

        /// <summary>
        /// 质检功能DPM项_UEC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_UEC = 0x00000100;

        /// <summary>
        /// 质检功能DPM项_DEC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_DEC = 0x00000200;

        /// <summary>
        /// 质检功能DPM项_FID
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_FID = 0x00000400;

        /// <summary>
        /// 质检功能DPM项_VID
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_DPM_VID = 0x00000800;

        /// <summary>
        /// 质检功能ISO15415项_SC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_SC = 0x00000001;

        /// <summary>
        /// 质检功能ISO15415项_MOD
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_MOD = 0x00000002;

        /// <summary>
        /// 质检功能ISO15415项_RM
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_RM = 0x00000004;

        /// <summary>
        /// 质检功能ISO15415项_FPD
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_FPD = 0x00000008;

        /// <summary>
        /// 质检功能ISO15415项_AN
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_AN = 0x00000010;

        /// <summary>
        /// 质检功能ISO15415项_GN
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_GN = 0x00000020;

        /// <summary>
        /// 质检功能ISO15415项_PGH
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_PGH = 0x00000040;

        /// <summary>
        /// 质检功能ISO15415项_PGV
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_PGV = 0x00000080;

        /// <summary>
        /// 质检功能ISO15415项_UEC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_UEC = 0x00000100;

        /// <summary>
        /// 质检功能ISO15415项_DEC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_DEC = 0x00000200;

        /// <summary>
        /// 质检功能ISO15415项_FID
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_FID = 0x00000400;

        /// <summary>
        /// 质检功能ISO15415项_VID
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_ISO15415_VID = 0x00000800;

        /// <summary>
        /// 质检功能SEMI项_SC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_SC = 0x00000001;

        /// <summary>
        /// 质检功能SEMI项_SNR
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_SNR = 0x00000002;

        /// <summary>
        /// 质检功能SEMI项_HMG
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_HMG = 0x00000004;

        /// <summary>
        /// 质检功能SEMI项_FPD
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_FPD = 0x00000008;

        /// <summary>
        /// 质检功能SEMI项_VMG
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_VMG = 0x00000010;

        /// <summary>
        /// 质检功能SEMI项_DMCW
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_DMCW = 0x00000020;

        /// <summary>
        /// 质检功能SEMI项_DMCH
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_DMCH = 0x00000040;

        /// <summary>
        /// 质检功能SEMI项_CD
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_CD = 0x00000080;

        /// <summary>
        /// 质检功能SEMI项_UEC
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_UEC = 0x00000100;

        /// <summary>
        /// 质检功能SEMI项_HMM
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_HMM = 0x00000200;

        /// <summary>
        /// 质检功能SEMI项_VMM
        /// <summary>
        public int BRADADEX_DC_QE_ITEM_SEMI_VMM = 0x00000400;

        /// <summary>
        /// utf8格式
        /// <summary>
        public int BRADADEX_DC_ENCODING_FORMAT_UTF8 = 0;

        /// <summary>
        /// gbk格式
        /// <summary>
        public int BRADADEX_DC_ENCODING_FORMAT_GBK = 1;
    }
}
