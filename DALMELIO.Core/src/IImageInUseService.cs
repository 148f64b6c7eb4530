namespace DALMELIO.Core
{
    /// <summary>
    /// Tracks images in use by hash code, so an image whose hash code is registered can be kept
    /// from release.
    /// </summary>
    public interface IImageInUseService
    {
        /// <summary>
        /// Entries are keyed by int hash code, so two distinct images with equal hash codes share
        /// one entry.
        /// </summary>
        void Add(int hashcode);
        void Remove(int hashcode);
        void Clear();
        /// <summary>
        /// 判断图像是否被使用
        /// </summary>
        /// <param name="hashcode">图像hashcode</param>
        /// <returns>被使用的图像=ture, 否则为false</returns>
        bool CheckIsImageInUse(int hashcode);
        /// <summary>
        /// 获取idb与VPImage的hashcode码
        /// </summary>
        /// <param name="data">想要获取的图像</param>
        /// <param name="hashCode">图像的hashcode</param>
        /// <returns>返回值，是否获取成功。成功=true，失败=false</returns>
        bool GetImageHashCode(object data, out int hashCode);
        /// <summary>
        /// 判断传入的值是否是图像
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        bool IsImage(object data);
    }
}
