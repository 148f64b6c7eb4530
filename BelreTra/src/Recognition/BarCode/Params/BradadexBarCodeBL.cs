/*
 * Holds the numeric option values used when configuring barcode decoding: symbology flags,
 * checksum and segmentation choices, a save-failed-image switch and ISO 15416 quality item flags.
 * They are instance fields with initializers, so reading them needs an instance of the class. The
 * class uses sequential layout with 8-byte packing.
 */
using System.Runtime.InteropServices;
using BelreTra.Common.Params;

namespace BelreTra.Recognition.BarCode.Params
{
    /************************************************************************************
    *	@brief 支持码制类型定义  
    ************************************************************************************/
    [StructLayout(LayoutKind.Sequential, Pack = 8)]
    public class BradadexBarCodeBL   //备注： BL:bar code library
    {
        /// <summary>
        /// Each symbology is a single bit, so several are combined with OR, for example EAN13 |
        /// CODE128 gives 0x3. Bit 0x1000 is skipped between CODABAR and GS1_CODE128.
        /// </summary>
        public int BRADADEX_EAN13_CODE = 0x1;                    //BRADADEX_EAN13_CODE码
        public int BRADADEX_CODE128_CODE = 0x2;                  //BRADADEX_CODE128_CODE码
        public int BRADADEX_CODE128A_CODE = 0x4;                 //BRADADEX_CODE128A_CODE码
        public int BRADADEX_CODE128B_CODE = 0x8;                 //BRADADEX_CODE128B_CODE码
        public int BRADADEX_CODE128C_CODE = 0x10;                //BRADADEX_CODE128C_CODE码
        public int BRADADEX_CODE39_CODE = 0x20;                  //BRADADEX_CODE39_CODE码
        public int BRADADEX_EAN8_CODE = 0x40;                    //BRADADEX_EAN8_CODE码
        public int BRADADEX_UPCA_CODE = 0x80;                    //BRADADEX_UPCA_CODE码
        public int BRADADEX_UPCE_CODE = 0x100;                   //BRADADEX_UPCE_CODE码
        public int BRADADEX_CODE93_CODE = 0x200;                 //BRADADEX_CODE93_CODE码
        public int BRADADEX_ITF25_CODE = 0x400;                  //BRADADEX_ITF25_CODE码
        public int BRADADEX_CODABAR_CODE = 0x800;                //BRADADEX_CODABAR_CODE码
        public int BRADADEX_GS1_CODE128_CODE = 0x2000;           //BRADADEX_GS1_CODE128_CODE码
        public int BRADADEX_INDUSTRIAL25_CODE = 0x4000;          //BRADADEX_INDUSTRIAL25_CODE码
        public int BRADADEX_STANDARD25_CODE = 0x8000;            //BRADADEX_STANDARD25_CODE码
        public int BRADADEX_CHINAPOST_CODE = 0x10000;            //BRADADEX_CHINAPOST_CODE码
        public int BRADADEX_CODE11_CODE = 0x20000;               //BRADADEX_CODE11_CODE码
        public int BRADADEX_MSI_CODE = 0x40000;                  //BRADADEX_MSI_CODE码
        public int BRADADEX_MATRIX2OF5_CODE = 0x80000;           //BRADADEX_MATRIX2OF5_CODE码

        /// <summary>
        /// The checksum choice is a plain 1 or 0 value, not a bit flag.
        /// </summary>
        public int BRADADEX_CHECKSUMTRUE = 1;        //校验
        public int BRADADEX_CHECKSUMFALSE = 0;       //不校验

        /// <summary>
        /// The segmentation mode is one of two values, with local as 0 and global as 1.
        /// </summary>
        public int BRADADEX_LOCAL_SEGMENTATION = 0;     //局部切割
        public int BRADADEX_GLOBAL_SEGMENTATION = 1;    //全局切割

        /// <summary>
        /// Switch for saving images whose decode failed, where 1 turns it on.
        /// </summary>
        public int BRADADEX_SAVE_DECODE_FAILED_IMAGE_VALID = 1;    //使能保存解码图像（会加入时间延时）
        public int BRADADEX_SAVE_DECODE_FAILED_IMAGE_INVALID = 0;  //不使能保存解码图像

        /// <summary>
        /// Quality items are bits as well, so any subset can be selected: DEC | SC | DEF gives
        /// 0x43.
        /// </summary>
        public int BRADADEX_BC_QE_ITEM_ISO15416_DEC = 0x01;     //参考译码 
        public int BRADADEX_BC_QE_ITEM_ISO15416_SC = 0x02;      //符号对比度 
        public int BRADADEX_BC_QE_ITEM_ISO15416_DCD = 0x04;     //对比度下降
        public int BRADADEX_BC_QE_ITEM_ISO15416_MINE = 0x08;    //最小边缘对比度                 
        public int BRADADEX_BC_QE_ITEM_ISO15416_MOD = 0x10;     //调制量 
        public int BRADADEX_BC_QE_ITEM_ISO15416_MINR = 0x20;    //能见度反射量 
        public int BRADADEX_BC_QE_ITEM_ISO15416_DEF = 0x40;     //缺陷度 
    }
}
