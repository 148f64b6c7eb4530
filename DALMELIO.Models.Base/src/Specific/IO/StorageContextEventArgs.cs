/*
 * Immutable event data holding one storage context, the list of remaining contexts as passed in,
 * and a lost-image count, all fixed at construction.
 */
using System;
using System.Collections.Generic;

namespace DALMELIO.Models.Base.Specific.IO
{
    public class StorageContextEventArgs : EventArgs
    {
        public StorageContextEventArgs(IStorageContext context, IList<IStorageContext> remainingContexts, int lostImgNum)
        {
            Current = context;
            RemainingContexts = remainingContexts;
            LostImgNumber = lostImgNum;
        }

        public IStorageContext Current { get; }

        public IList<IStorageContext> RemainingContexts { get; }

        public int LostImgNumber { get; }
    }
}
