using System;

namespace DALMELIO.Core.DataManager.Memory
{
	/// <summary>
	/// A heap allocator exposing its handle; the size given to Deallocate must equal the allocated
	/// size.
	/// </summary>
	public interface IVPHeap : IDisposable
    {
        /// <summary>
        /// 以字节为单位分配堆块大小
        /// </summary>
        /// <param name="sizeInBytes">分配的字节大小</param>
        /// <returns>内存指针</returns>
        IntPtr Allocate(long sizeInBytes, object debugObj = null);

        /// <summary>
        /// 释放堆块
        /// </summary>
        /// <param name="address">内存指针</param>
        /// <param name="sizeInBytes">释放内存的大小</param>
        void Deallocate(IntPtr address, long sizeInBytes);

        /// <summary>
        /// 创建的堆句柄
        /// </summary>
        IntPtr Handle { get; }

        /// <summary>
        /// 返回正在使用的内存大小（已分配的大小）
        /// </summary>
        long UsedSize { get; }

    }
}
