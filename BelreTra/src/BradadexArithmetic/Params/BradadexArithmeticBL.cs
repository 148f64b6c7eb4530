//声明一个命名空间,项目中可能存在许多类,类名不能重复
namespace BelreTra.BradadexArithmetic.Params
{
    /// <summary>
    /// 机器视觉检测相关算法,包括图像和矩阵的基础计算
    /// </summary>
    public class BradadexArithmeticBL
    {
        /// <summary>
        /// 交换宏
        /// </summary>
        public const string BRADADEX_SWAP = "(x,y) (x) = (x) + (y); (y) = (x) - (y); (x) = (x) - (y)";
        /// <summary>
        /// 截取宏
        /// </summary>
        public const string BRADADEX_CLIP = "(a,b,c) ((a)<(b)) ? (b) : (((a)>(c))?(c):(a))";
        /// <summary>
        /// 使用拉普拉斯算子
        /// </summary>
        public const int BRADADEX_FILTER_LAPLACE = 0;
        /// <summary>
        /// canny算子
        /// </summary>
        public const int BRADADEX_FILTER_CANNY = 1;
        /// <summary>
        /// 将亮区域置为255，暗区域置为0
        /// </summary>
        public const int BRADADEX_LIGHT = 0;
        /// <summary>
        /// 将亮区域置为0，暗区域置为255
        /// </summary>
        public const int BRADADEX_DARK = 1;
        /// <summary>
        /// 将亮区域和暗区域都置为255，其他区域为0
        /// </summary>
        public const int BRADADEX_ALL = 2;
        /// <summary>
        /// 决定使用什么方法来进行相加
        /// </summary>
        public const int BRADADEX_SUM_SQRT = 0;
        /// <summary>
        /// 决定使用什么方法来进行相加
        /// </summary>
        public const int BRADADEX_SUM_ABS = 1;
        /// <summary>
        /// 设置输入图像的类型
        /// </summary>
        public const int BRADADEX_IMGTP_UITL_AUTO = 0;

        //对应数学库默认参数
        public const int BRADADEX_MAT_SVD_DEFAULT = 0;
        ////M' = (A * B) ^ (-1) = B^(-1) * A^(-1)//
        /// <summary>
        /// 表示求出A',覆盖A
        /// </summary>
        public const int BRADADEX_MAT_SVD_MODIFY_A = 1;
        /// <summary>
        /// 表示求出U^T,覆盖A
        /// </summary>
        public const int BRADADEX_MAT_SVD_U_T = 2;
        /// <summary>
        /// 表示求出V^T,覆盖A
        /// </summary>
        public const int BRADADEX_MAT_SVD_V_T = 4;
    }
}
