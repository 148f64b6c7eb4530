/*
 * Holds flags that classify a transform matrix. Identity is zero, so it sets no bit.
 */
using System;

namespace DALMELIO.Core.DataTypes
{
    [Flags]
    internal enum MatrixTypes
    {
        TRANSFORM_IS_IDENTITY = 0,
        TRANSFORM_IS_TRANSLATION = 1,
        TRANSFORM_IS_SCALING = 2,
        TRANSFORM_IS_UNKNOWN = 4
    }
}
