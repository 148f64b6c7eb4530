using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Drawing;
using System.Xml.Serialization;

using Cudafy;
using Cudafy.Host;
using Cudafy.Translator;

namespace BraveTro
{
    /// <summary>
    /// Main calculation class of MPS-izectorS.
    /// </summary>
    public partial class Process 
    {
        /// <summary>
        /// Fits points to a plane.
        /// </summary>
        /// <param name="fitPoints">Array of point coordinates arranged in x1,y1,z1,x2,...,yn,zn in row major order</param>
        /// <returns>normalx, normaly, normalz, pointonplanex, pointonplaney, pointonplanez</returns>
        static float[] FitPlane(float[] fitPoints)
        {
            // The normal is the right singular vector with the smallest singular value, the
            // direction in which the centred points vary least. The plane passes through the
            // centroid. For example, the points (0,0,0), (1,0,0) and (0,1,0) give the centroid
            // (1/3,1/3,0) and the normal (0,0,±1). The sign of a singular vector is arbitrary, so
            // the normal may point either way.
            MathNet.Numerics.LinearAlgebra.Double.DenseMatrix centroid;
            MathNet.Numerics.LinearAlgebra.Double.DenseMatrix fitPointsAsPointRows;
            MathNet.Numerics.LinearAlgebra.Matrix<Double> rightSingularVectors;
            int nrows;
            int ncols;
            int r;

            // Any trailing values beyond a multiple of three are ignored.
            nrows = fitPoints.Length / 3; ///assumes xyz structure for point
            ncols = 3; ///assumes xyz structure for point

            ///fit point rows are centered, each column should have mean zero
            centroid = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(1, ncols);

            ///calculate centroid of point coords
            for (int c = 0; c < ncols; c++)
            {
                centroid[0, c] = 0.0;

                for (int ii = 0; ii < nrows; ii++)
                {
                    centroid[0, c] = centroid[0, c] + fitPoints[3 * ii + c];
                }

                // Each column mean is taken over all points, so the centred columns sum to zero.
                centroid[0, c] = centroid[0, c] / nrows;
            }

            fitPointsAsPointRows = new MathNet.Numerics.LinearAlgebra.Double.DenseMatrix(nrows, ncols);

            ///center point rows
            for (r = 0; r < nrows; r++)
            {
                for (int c = 0; c < ncols; c++)
                {
                    fitPointsAsPointRows[r, c] = fitPoints[3 * r + c] - centroid[0, c];
                }
                
            }

            ///do svd of centered point rows
            rightSingularVectors = fitPointsAsPointRows.Svd(true).VT;

            // The layout is normal x,y,z followed by point-on-plane x,y,z, which is the six-float
            // record used by the grid normal lists.
            return new float[] { (float)rightSingularVectors[2, 0], (float)rightSingularVectors[2, 1], (float)rightSingularVectors[2, 2], (float)centroid[0, 0], (float)centroid[0, 1], (float)centroid[0, 2] };
        }
        

        /// <summary>
        /// Accumulates one array into another.
        /// </summary>
        /// <param name="lhs">array to add to</param>
        /// <param name="rhs">array to add from</param>
        /// <param name="offset">start index in rhs</param>
        /// <param name="weight">multiplier of rhs</param>
        static void ArrayAccumulate(float[] lhs, float[] rhs, int offset, float weight)
        {
            // The loop length comes from lhs, so rhs must hold at least offset + lhs.Length
            // values.
            for (int i = 0; i < lhs.Length; i++) {
                lhs[i] += rhs[i + offset] * weight;
            }
        }


        /// <summary>
        /// Calculates the solder mask by removing neighbouring solder pixel until non-determines becomes spherical.
        /// </summary>
        /// <param name="maskPtr">Pointer to the solder mask array. 255 = mask, 0 = no mask</param>
        /// <param name="maskDstPtr">Pointer to the destinatino solder mask array. 255 = mask, 0 = no mask</param>
        /// <param name="maskWidth">Width of the solder mask</param>
        /// <param name="maskHeight">Height of the solder mask</param>
        /// <param name="kernelPtr">Pointer to the kernel mask array. 255 = mask, 0 = no mask</param>
        /// <param name="kernelWidth">Width of the kernel</param>
        /// <param name="kernelHeight">Height of the kernel</param>
        unsafe static void _SolderMask2_NonVectorized(int y, int kernelCenterX, int kernelCenterY, byte* maskPtr, byte* maskDstPtr, int maskWidth, int maskHeight, byte* kernelPtr, int kernelWidth, int kernelHeight)
        {
            // Only this row is processed. The kernel is tested against maskPtr and removals go to
            // maskDstPtr, so a removal made earlier in the pass never affects a later test.
            // maskDstPtr must start as a copy of maskPtr, or the pixels that are kept are left
            // unset.
            int maskYOffset = y * (int)maskWidth;
            int maskIndex = 0;


            for (int x = 0; x < maskWidth; x++)
            {
                maskIndex = maskYOffset + x;

                if (0 == maskPtr[maskIndex])
                {
                    continue;
                }

                bool match = true;


                //go through kernel
                for (int kernelY = 0; kernelY < kernelHeight; kernelY++)
                {
                    int kernelYIndex = kernelY * (int)kernelWidth;
                    int yIndex = (kernelY - (int)kernelCenterY + (int)y)*maskWidth;

                    // Kernel rows that fall outside the image are skipped, so at the border only
                    // the part of the kernel inside the image has to match.
                    if (kernelY - (int)kernelCenterY + (int)y < 0 || kernelY - (int)kernelCenterY + (int)y >= maskHeight) {
                        continue;
                    }

                    for (int kernelX = 0; kernelX < kernelWidth; kernelX++)
                    {
                        int kerneltIndex = kernelYIndex + kernelX;
                        int masktIndex = yIndex + kernelX - (int)kernelCenterX + (int)x;

                        if (kernelX - (int)kernelCenterX + (int)x < 0 || kernelX - (int)kernelCenterX + (int)x >= maskWidth) {
                            continue;
                        }

                        //if kernel pixel says its a sphere pixel and surrounding area is not solder!
                        if (0 != kernelPtr[kerneltIndex])
                        {
                            // A pixel survives only if every set kernel pixel lands on a value of
                            // exactly 255. Any other non-zero value counts as not solder here.
                            if (255 != maskPtr[masktIndex])
                            {
                                match = false;
                                break;
                            }
                        } 

                    } /// go through x kernel

                    if (false == match)
                    {
                        break;
                    }
                } /// go through y kernel

                if (false == match) { 
                    if (0 != maskPtr[maskIndex])  {
                        maskDstPtr[maskIndex] = 0; //if didn't match then remove mask
                    }
                }
            } /// go through x mask
        }


        /// <summary>
        /// Calculates the minimum and/or mean of the z values in the neighbourhood.
        /// </summary>
        /// <param name="absMeanSize">Size of the neighbour hood taken for calculation</param>
        /// <param name="calculateQuarterMean">Whether to calculate the quarter mean</param>
        /// <param name="ushortZPtr">Destination image to be filtered</param>
        /// <param name="ushortZClonePtr">Source image to be filtered</param>
        /// <param name="maskPtr">Location mask to determine whether a pixel should be filtered or not.</param>
        /// <param name="imageWidth">Width of the image</param>
        /// <param name="imageHeight">Height of the image</param>
        /// <param name="targetMaskValue">Mask value to look for during nearest neighbour search for z</param>
        /// <param name="getMinValue">Whether to find the minimum value of the mean</param>
        unsafe static void GetMean_NonVectorized(int y, ushort* ushortZPtr, ushort* ushortZClonePtr, byte* maskPtr, int imageWidth, int imageHeight, int absMeanSize, byte targetMaskValue, bool getMinValue, bool calculateQuarterMean)
        {
            // Reads come from ushortZClonePtr and writes go to ushortZPtr, so filtered values
            // never feed into their neighbours within a pass. Values 0 and 0xFFFF mean no z data
            // and are never averaged or written.
            int pixelYOffset = y * (int)imageWidth;
            int pixelIndex = 0; //centre pixel 
            int nbrIndex = 0; //neighbour

            for (int x = 0; x < imageWidth; x++)
            {
                pixelIndex = pixelYOffset + x;
                // Pixels with a different mask value, or without data, keep whatever ushortZPtr
                // already holds.
                if (targetMaskValue != maskPtr[pixelIndex] || 0 == ushortZClonePtr[pixelIndex] || 0xFFFF == ushortZClonePtr[pixelIndex])
                {
                    continue;
                }

                int totalValue = 0;
                int nbrCount = 0;
                int mean = 0;
                // The window runs from -absMeanSize up to absMeanSize-1, so it is asymmetric. For
                // example, absMeanSize 2 covers offsets -2..1, a 4x4 block that includes the
                // centre pixel.
                int nbrYOffset = -absMeanSize * (int)imageWidth;

                for (int windowY = -absMeanSize; windowY < absMeanSize; windowY++)
                {
                    //if we're looking top and bottom off image boundaries then skip the row
                    if (y + windowY < 0 || y + windowY >= (int)imageHeight)
                    {
                        nbrYOffset += (int)imageWidth;
                        continue;
                    }

                    for (int windowX = -absMeanSize; windowX < absMeanSize; windowX++)
                    {
                        //if we're looking left and right off image boundaries then skip the pixel
                        if (x + windowX < 0 || x + windowX >= (int)imageWidth)
                        {
                            continue;
                        }

                        nbrIndex = pixelIndex + nbrYOffset + windowX;
                        if (targetMaskValue == maskPtr[nbrIndex] && 0 != ushortZClonePtr[nbrIndex] && 0xFFFF != ushortZClonePtr[nbrIndex])
                        {
                            // The sum is an int, so a window of at most about 32000 valid 16-bit
                            // samples stays in range.
                            totalValue += (int)ushortZClonePtr[nbrIndex];
                            nbrCount++;
                        }
                    }
                    nbrYOffset += (int)imageWidth;
                }

                if (0 == nbrCount)
                {
                    continue;
                }

                // Without the quarter mean, the output is the plain integer mean. For example,
                // 100, 101 and 105 give 102.
                if (!calculateQuarterMean)
                {
                    ushortZPtr[pixelIndex] = (ushort)(totalValue / nbrCount);
                }
                else
                {
                    int qtTotalValue = 0;
                    int qtCount = 0;

                    // The second pass averages only the samples strictly below the first mean when
                    // getMinValue is set, and only those strictly above it otherwise. For example,
                    // 100, 101 and 105 have mean 102, so the low side gives 100 and the high side
                    // gives 105.
                    mean = totalValue / nbrCount;
                    nbrYOffset = -absMeanSize * (int)imageWidth;

                    for (int windowY = -absMeanSize; windowY < absMeanSize; windowY++)
                    {
                        //if we're looking top and bottom off image boundaries then skip the row
                        if (y + windowY < 0 || y + windowY >= (int)imageHeight)
                        {
                            nbrYOffset += (int)imageWidth;
                            continue;
                        }

                        for (int windowX = -absMeanSize; windowX < absMeanSize; windowX++)
                        {
                            //if we're looking left and right off image boundaries then skip the pixel
                            if (x + windowX < 0 || x + windowX >= (int)imageWidth)
                            {
                                continue;
                            }

                            nbrIndex = pixelIndex + nbrYOffset + windowX;
                            if (targetMaskValue == maskPtr[nbrIndex] && 0 != ushortZClonePtr[nbrIndex] && 0xFFFF != ushortZClonePtr[nbrIndex])
                            {
                                if (getMinValue && ushortZClonePtr[nbrIndex] < mean)
                                {
                                    qtTotalValue += ushortZClonePtr[nbrIndex];
                                    qtCount++;
                                }
                                else if (!getMinValue && ushortZClonePtr[nbrIndex] > mean)
                                {
                                    qtTotalValue += ushortZClonePtr[nbrIndex];
                                    qtCount++;
                                }
                            }
                        }
                        nbrYOffset += (int)imageWidth;
                    }
                    // When every sample equals the mean, neither side has members, so the plain
                    // mean is written.
                    if (0 == qtCount)
                    {
                        ushortZPtr[pixelIndex] = (ushort)mean;
                    }
                    else
                    {
                        ushortZPtr[pixelIndex] = (ushort)(qtTotalValue / qtCount);
                    }

                }
            }
        }


        /// <summary>
        /// Calculates the mean of nearest neighbours in the mask
        /// </summary>
        /// <param name="ushortZPtr">Destination image to be filtered</param>
        /// <param name="ushortZClonePtr">Source image to be filtered</param>
        /// <param name="ushortZ0">Background z pixel value</param>
        /// <param name="maskPtr">Mask to look for nearest neighbour nearest (255 is a mask pixel, anything else is not a mask pixel)</param>
        /// <param name="imageWidth">Width of the image to be filtered</param>
        /// <param name="imageHeight">Height of the image to be filtered</param>
        /// <param name="ushortSolderOffsetParam2">Constant added on to linear function determination of solder height earlier calculated.</param>
        /// <param name="solderOffsetParam1">multiplier of the linear function for solder determination (x*solderOffsetParam1+c)</param>
        /// <param name="solderOffsetParam2">Exponent of the exponential function for solder determination</param>
        /// <param name="ushortTarget">Ideal solder z</param>
        /// <param name="diffUshortZThresh">Maximum z difference from the mean for a neighbour to be used</param>
        /// <param name="minNeighborCount">Minimum number of neighbours used to calculate the solder z</param>
        /// <param name="minMendNeighborCount">minimum number of neighborus used to replace solder z with a new estimate because it is unreliable.</param>
        /// <param name="neighborSize">Size of search square for nearest neighbour in the mask</param>
        /// <param name="neighborModel">whether we search all 8 directions together (0) or each of the 8 directions separately up to neighborSize for the nearest neighbour.</param>
        /// <param name="offsetMode">instead of a linear function, calculate exponential</param>
        unsafe static void MaskMendZUshortReplace_NonVectorized(int y, ushort* ushortZPtr, ushort* ushortZClonePtr, ushort ushortZ0, byte* maskPtr, int imageWidth, int imageHeight, int ushortSolderOffsetParam2, float solderOffsetParam1, float solderOffsetParam2, int ushortTarget, uint diffUshortZThresh, uint offsetMode, uint minNeighborCount, uint minMendNeighborCount, uint neighborSize, uint neighborModel)
        {
            // Each solder pixel (mask 255) ends up as a height above its surrounding non-solder
            // level, offset from ushortZ0. Every other pixel is set to ushortZ0. Reads come from
            // ushortZClonePtr and writes go to ushortZPtr.
            int pixelYOffset = y * (int)imageWidth;
            int pixelIndex = 0; //centre pixel 
            int nbrIndex = 0; //neighbour

            for (int x = 0; x < imageWidth; x++)
            {
                pixelIndex = pixelYOffset + x;

                if (255 == maskPtr[pixelIndex]) /// solder area!
                {
                    uint totalValue = 0;
                    uint totalValueCount = 0;
                    uint nbrCount = 0;
                    ushort mean = ushortZClonePtr[pixelIndex];

                    #region is solder mead and decend choice of mean value setting

                    //if solder mask has 0 or 65535 (no z data) and mendMask has 255 (needs mending!)
                    if (0 == ushortZClonePtr[pixelIndex] | 65535 == ushortZClonePtr[pixelIndex])
                    {

                        #region determine if need to find mead and valley

                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            nbrIndex = pixelIndex + h;
                            if (x + h > 0 && x + h < imageWidth)
                            {
                                if (255 == maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    totalValue += ushortZClonePtr[nbrIndex];
                                    nbrCount += 1;
                                }
                            }
                            nbrIndex = pixelIndex - h;
                            if (x - h > 0 && x - h < imageWidth)
                            {
                                if (255 == maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    totalValue += ushortZClonePtr[nbrIndex];
                                    nbrCount += 1;
                                }
                            }

                            // The loop stops once the count exceeds minMendNeighborCount, so
                            // minMendNeighborCount+1 samples are enough. The horizontal and
                            // vertical counts are kept separately, so each direction can add that
                            // many.
                            if (nbrCount > minMendNeighborCount)
                            {
                                break;
                            }
                        }

                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex + hImageWidth;
                            if (y + h > 0 && y + h < imageHeight)
                            {
                                if (255 == maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    totalValue += ushortZClonePtr[nbrIndex];
                                    totalValueCount += 1;
                                }
                            }
                            nbrIndex = pixelIndex - hImageWidth;
                            if (y - h > 0 && y - h < imageHeight)
                            {
                                if (255 == maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    totalValue += ushortZClonePtr[nbrIndex];
                                    totalValueCount += 1;
                                }
                            }

                            if (totalValueCount > minMendNeighborCount)
                            {
                                break;
                            }
                        }

                        // If no solder neighbour has data, the pixel is skipped and its ushortZPtr
                        // value stays as it was.
                        if (0 == (totalValueCount + nbrCount))
                        {
                            continue;
                        }
                        else
                        {
                            // For example, the horizontal values 1500 and 1520 and the vertical
                            // value 1510 give an estimated mean of 1510.
                            mean = (ushort)(totalValue / (totalValueCount + nbrCount));
                        }

                        #endregion
                    }

                    #endregion


                    //tally the total for mean z calculation and count number of pixels
                    //search all 8 directions to a max distance!!
                    uint totalValue2 = 0;
                    uint nbrCount2 = 0;

                    // Only non-solder pixels with data count as surroundings, and only if they lie
                    // within diffUshortZThresh of the solder z. This keeps neighbouring parts or
                    // noise out of the background level.
                    if (0 == neighborModel) ///search all 8 directions together
                    {
                        #region search 8 directions together up to neighborSize

                        //search outwards until a certain number of neighbours or search boundary reached.
                        //when there reach a minimum neighbour count then exit!
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            nbrIndex = pixelIndex + h;
                            if (x + h > 0 && x + h < imageWidth)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            // The check follows every direction, so the search can end partway
                            // through a ring once minNeighborCount+1 samples are found. Directions
                            // earlier in the order are therefore favoured.
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex - h;
                            if (x - h > 0 && x - h < imageWidth)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex + hImageWidth;
                            if (y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex - hImageWidth;
                            if (y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex + h + hImageWidth;
                            if (x + h > 0 && x + h < imageWidth && y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex - h - hImageWidth;
                            if (x - h > 0 && x - h < imageWidth && y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex + h - hImageWidth;
                            if (x + h > 0 && x + h < imageWidth && y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }

                            nbrIndex = pixelIndex - h + hImageWidth;
                            if (x - h > 0 && x - h < imageWidth && y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];
                                        nbrCount2++;
                                    }
                                }
                            }
                            if (nbrCount2 > minNeighborCount)
                            {
                                break;
                            }
                        }
                        #endregion
                    }
                    else ///search each of the 8 directions separately
                    {
                        #region
                        //search outwards until a certain number of neighbours or search boundary reached.
                        //when there reach a minimum neighbour count then exit!

                        //look at 8 directions surrounding pixel to fix 

                        uint nbrCount3 = 0;
                        // Each of the eight rays gets its own quota, so no single side dominates.
                        // For example, minNeighborCount 8 gives a quota of 2, so each ray stops
                        // after its third accepted sample. Values below 8 give a quota of 1.
                        uint dirMinNeighborCount = (uint)Math.Max(1, minNeighborCount / 4);
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            nbrIndex = pixelIndex + h;
                            if (x + h > 0 && x + h < imageWidth)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            nbrIndex = pixelIndex - h;
                            if (x - h > 0 && x - h < imageWidth)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex + hImageWidth;
                            if (y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex - hImageWidth;
                            if (y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex + h + hImageWidth;
                            if (x + h > 0 && x + h < imageWidth && y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex - h - hImageWidth;
                            if (x - h > 0 && x - h < imageWidth && y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex + h - hImageWidth;
                            if (x + h > 0 && x + h < imageWidth && y - h > 0 && y - h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        nbrCount3 = 0;
                        for (int h = 1; h < (int)neighborSize; h++)
                        {
                            int hImageWidth = imageWidth * h;
                            nbrIndex = pixelIndex - h + hImageWidth;
                            if (x - h > 0 && x - h < imageWidth && y + h > 0 && y + h < imageHeight)
                            {
                                if (255 != maskPtr[nbrIndex] && ushortZClonePtr[nbrIndex] != 0 && ushortZClonePtr[nbrIndex] != 65535)
                                {
                                    if (Math.Abs(ushortZClonePtr[nbrIndex] - mean) <= diffUshortZThresh)
                                    {
                                        totalValue2 += ushortZClonePtr[nbrIndex];

                                        nbrCount3 += 1;
                                        nbrCount2 += 1;
                                    }
                                }
                            }
                            if (nbrCount3 > dirMinNeighborCount)
                            {
                                break;
                            }
                        }
                        #endregion
                    }

                    //if there are no neighbours that are not solder then we ping pixel as unused pixel
                    if (0 == nbrCount2) //isolated fix
                    {
                        ushortZPtr[pixelIndex] = (ushort)(ushortZ0 + diffUshortZThresh);
                    }
                    else
                    {
                        // The height is the solder z minus the mean of its surroundings, re-based
                        // on ushortZ0. The Max clamps lower results to ushortZ0. For example,
                        // ushortZ0 1000, mean 1500 and surroundings 1200 give 1300.
                        ushortZPtr[pixelIndex] = (ushort)Math.Max((long)ushortZ0, ushortZ0 + mean - totalValue2 / nbrCount2);

                        // In mode 0, the height above ushortZ0 is scaled by solderOffsetParam1 and
                        // shifted by ushortSolderOffsetParam2. Otherwise it is mapped by
                        // ushortTarget*(h/ushortTarget)^solderOffsetParam2, which leaves h =
                        // ushortTarget unchanged. For example, with h 300, the linear parameters
                        // 1.1 and 10 give 1000+340 = 1340.
                        ushortZPtr[pixelIndex] = (offsetMode == 0) ? ((ushort)(ushortZ0 + solderOffsetParam1 * (ushortZPtr[pixelIndex] - ushortZ0) + ushortSolderOffsetParam2)) : (ushort)(ushortZ0 + ushortTarget * Math.Pow((float)(ushortZPtr[pixelIndex] - ushortZ0) / ushortTarget, solderOffsetParam2));
                    }
                }
                else
                {
                    ushortZPtr[pixelIndex] = ushortZ0;
                }
            }
        }


        /// <summary>
        /// Calculates the normal of the mark points in each grid
        /// </summary>
        /// <param name="gridNormListTemp">normals of grid in each [planesize x planesize] grid</param>
        /// <param name="markCoordinateList">list of mark coordinates in each grid</param>
        /// <param name="gridWidth">width of the grid</param>
        /// <param name="imageWidth">width of the image</param>
        /// <param name="imageHeight">height of the image</param>
        /// <param name="planeRegionGridSize">issue is existing for this to be non square region!</param>
        /// <param name="minPlaneMarkDistanceRatio">How far a marks need to be from each other.</param>
        /// <param name="minGridMarksDistanceRatio">How far a mark needs to be from grid points.</param>
        /// <param name="markPointFeatureArrayPtr">list of points</param>
        static unsafe void FitGridMapPlanesCalcNormals(int gridY, short[][] markCoordinateList, int gridWidth, float* gridNormListTemp, int imageWidth, int imageHeight, int planeRegionGridSize, float minPlaneMarkDistanceRatio, float minGridMarksDistanceRatio, float* markPointFeatureArrayPtr)
        {
            // Each cell gets a six-float record: the normal x,y,z, then a point on the plane
            // x,y,z. gridNormListTemp must hold gridWidth*gridHeight*6 floats.
            int gridIndexYOffset = gridY * (int)gridWidth;
            int gridIndex = 0;
            //we are calculating one grid point from each thread
            for (int gridX = 0; gridX < gridWidth; gridX++)
            {
                List<short> markList = GetGridNearestMarkList(imageWidth, imageHeight, markCoordinateList, gridX, gridY, planeRegionGridSize, minPlaneMarkDistanceRatio, minGridMarksDistanceRatio);
                gridIndex = (gridX + gridIndexYOffset) * 6; ///for each clone grid!

                // A cell with no usable marks gets an all-zero record. A zero normal then falls
                // through the later averaging and range checks.
                if (0 == markList.Count)
                {
                    gridNormListTemp[gridIndex] = 0;
                    gridNormListTemp[gridIndex + 1] = 0;
                    gridNormListTemp[gridIndex + 2] = 0;
                    gridNormListTemp[gridIndex + 3] = 0;
                    gridNormListTemp[gridIndex + 4] = 0;
                    gridNormListTemp[gridIndex + 5] = 0;
                    continue;
                }

                float[] markPointList = new float[markList.Count * 3];
                for (int p = 0; p < markList.Count; p++)
                {
                    int index1 = p * 3;
                    // markList holds mark indices, and each one selects a three-float x,y,z
                    // feature point.
                    int index2 = ((int)markList[p]) * 3;
                    markPointList[index1] = markPointFeatureArrayPtr[index2];
                    markPointList[index1 + 1] = markPointFeatureArrayPtr[index2 + 1];
                    markPointList[index1 + 2] = markPointFeatureArrayPtr[index2 + 2];
                }

                float[] results = FitPlane(markPointList);
                gridNormListTemp[gridIndex] = results[0];
                gridNormListTemp[gridIndex + 1] = results[1];
                gridNormListTemp[gridIndex + 2] = results[2];
                gridNormListTemp[gridIndex + 3] = results[3];
                gridNormListTemp[gridIndex + 4] = results[4];
                gridNormListTemp[gridIndex + 5] = results[5];
            }
        }


        /// <summary>
        /// Copies one row of the flat grid normal list into the grid normal map.
        /// </summary>
        /// <param name="gridNormList">normals of the grid, 6 values per grid</param>
        /// <param name="gridNormMap">normals of the grid, one array per grid</param>
        /// <param name="gridSizeX">width of the grid</param>
        static unsafe void GridNormListToMap(int gridY, float* gridNormList, float[][] gridNormMap, int gridSizeX)
        {
            // A new six-float array is created for every cell. AverageGridNormMap later writes
            // into these arrays in place, so this must run first.
            int gridIndexYOffset = gridY * gridSizeX;
            for (int gridX = 0; gridX < gridSizeX; gridX++)
            {
                int listIndex = 6 * (gridIndexYOffset + gridX);
                float[] norm = new float[6];
                norm[0] = gridNormList[listIndex];
                norm[1] = gridNormList[listIndex + 1];
                norm[2] = gridNormList[listIndex + 2];
                norm[3] = gridNormList[listIndex + 3];
                norm[4] = gridNormList[listIndex + 4];
                norm[5] = gridNormList[listIndex + 5];
                gridNormMap[gridIndexYOffset + gridX] = norm;
            }
        }


        /// <summary>
        /// Copies one grid normal into the clone of the grid normal map.
        /// </summary>
        /// <param name="gridNormMap">normals of the grid, one array per grid</param>
        /// <param name="gridNormMapClone">copy of the grid normals</param>
        static void CloneGridNormMapEntry(int gridIndex, float[][] gridNormMap, float[][] gridNormMapClone)
        {
            // The clone is a deep copy, so smoothing gridNormMap never changes the values that the
            // averages are read from.
            float[] norm = new float[gridNormMap[gridIndex].Length];
            Array.Copy(gridNormMap[gridIndex], norm, gridNormMap[gridIndex].Length);
            gridNormMapClone[gridIndex] = norm;
        }


        /// <summary>
        /// Averages each grid normal with its 3x3 neighbourhood so the final normals are smoother.
        /// </summary>
        /// <param name="gridNormMap">normals of the grid to be smoothed</param>
        /// <param name="gridNormMapClone">copy of the unsmoothed normals of the grid</param>
        /// <param name="gridSizeX">width of the grid</param>
        /// <param name="gridSizeY">height of the grid</param>
        static void AverageGridNormMap(int gridY, float[][] gridNormMap, float[][] gridNormMapClone, int gridSizeX, int gridSizeY)
        {
            // Neighbours come from the unsmoothed clone, so the result does not depend on the
            // order in which rows or cells are processed. Corners average 4 cells, edges 6 and the
            // interior 9. Zero records from cells without marks are included in the average.
            int count = 0;
            int gridIndexYOffset = gridY * gridSizeX;
            for (int gridX = 0; gridX < gridSizeX; gridX++)
            {
                int gridIndex = gridIndexYOffset + gridX;
                float[] sum = new float[6];

                if (gridX - 1 >= 0)
                {
                    if (gridY - 1 >= 0)
                    {
                        ArrayAccumulate(sum, gridNormMapClone[gridIndex - gridSizeX - 1], 0, 1f);
                        count++;
                    }
                    ArrayAccumulate(sum, gridNormMapClone[gridIndex - 1], 0, 1f);
                    count++;
                    if (gridY + 1 < gridSizeY)
                    {
                        ArrayAccumulate(sum, gridNormMapClone[gridIndex + gridSizeX - 1], 0, 1f);
                        count++;
                    }
                }

                if (gridY - 1 >= 0)
                {
                    ArrayAccumulate(sum, gridNormMapClone[gridIndex - gridSizeX], 0, 1f);
                    count++;
                }
                ArrayAccumulate(sum, gridNormMapClone[gridIndex], 0, 1f);
                count++;
                if (gridY + 1 < gridSizeY)
                {
                    ArrayAccumulate(sum, gridNormMapClone[gridIndex + gridSizeX], 0, 1f);
                    count++;
                }

                if (gridX + 1 < gridSizeX)
                {
                    if (gridY - 1 >= 0)
                    {
                        ArrayAccumulate(sum, gridNormMapClone[gridIndex - gridSizeX + 1], 0, 1f);
                        count++;
                    }
                    ArrayAccumulate(sum, gridNormMapClone[gridIndex + 1], 0, 1f);
                    count++;
                    if (gridY + 1 < gridSizeY)
                    {
                        ArrayAccumulate(sum, gridNormMapClone[gridIndex + gridSizeX + 1], 0, 1f);
                        count++;
                    }
                }

                for (int j = 0; j < 6; j++)
                {
                    // The normal and the plane point are both plain means, and the normal is not
                    // rescaled to unit length. RangeCheckMap divides by the squared magnitude, so
                    // the length does not matter there.
                    sum[j] /= count;
                }
                Array.Copy(sum, gridNormMap[gridIndex], sum.Length);
                // count is shared across the row, so it must be reset for each cell.
                count = 0;
            }
        }


        /// <summary>
        /// Copies one row of the grid normal map back into the flat grid normal list.
        /// </summary>
        /// <param name="gridNormMap">normals of the grid, one array per grid</param>
        /// <param name="gridNormList">normals of the grid, 6 values per grid</param>
        /// <param name="gridSizeX">width of the grid</param>
        static unsafe void GridNormMapToList(int gridY, float[][] gridNormMap, float* gridNormList, int gridSizeX)
        {
            int gridIndexYOffset = gridY * gridSizeX;
            for (int gridX = 0; gridX < gridSizeX; gridX++)
            {
                int listIndex = 6 * (gridIndexYOffset + gridX);
                gridNormList[listIndex] = gridNormMap[gridIndexYOffset + gridX][0];
                gridNormList[listIndex + 1] = gridNormMap[gridIndexYOffset + gridX][1];
                gridNormList[listIndex + 2] = gridNormMap[gridIndexYOffset + gridX][2];
                gridNormList[listIndex + 3] = gridNormMap[gridIndexYOffset + gridX][3];
                gridNormList[listIndex + 4] = gridNormMap[gridIndexYOffset + gridX][4];
                gridNormList[listIndex + 5] = gridNormMap[gridIndexYOffset + gridX][5];
            }
        }


        /// <summary>
        /// Removes surfaces which are out of the normal operationl range.
        /// </summary>
        /// <param name="gridSizeX">Size of the grid</param>
        /// <param name="xyzPtr">x y z coordinates in row order</param>
        /// <param name="maskPtr">mask pointer</param>
        /// <param name="ushortZPtr">Z image values</param>
        /// <param name="imageWidth">Width of the image</param>
        /// <param name="z0">background z</param>
        /// <param name="zInc">multiplier in each z unit (0.1um)</param>
        /// <param name="gridNormList">Normals of the surfaces</param>
        /// <param name="planeRegionGridSize">size of the planar grid</param>
        /// <param name="rangeCheckMinZ">minimum z range</param>
        /// <param name="rangeCheckMaxZ">maximum z range</param>
        /// <param name="offsetMode">whether we calcualte linearly or exponentially the solder z</param>
        /// <param name="solderOffsetParam1">used for constrol with offsest procedure applied</param>
        /// <param name="solderOffsetParam2">used for control with background z</param>
        static unsafe void RangeCheckMap(int gridSizeX, float* xyzPtr, bool* maskPtr, ushort* ushortZPtr, int imageWidth, float z0, float zInc, float* gridNormList, int planeRegionGridSize, float rangeCheckMinZ, float rangeCheckMaxZ, uint offsetMode, float solderOffsetParam1, float solderOffsetParam2, int y)
        {
            int yImageWidth = y * (int)imageWidth;
            // A pixel uses the plane record of the planeRegionGridSize square that contains it.
            // For example, size 64 maps pixel (130,70) to cell (2,1).
            int gridYY = (int)Math.Floor(y * 1.0 / planeRegionGridSize);
            int gridIndexYOffset = gridYY * gridSizeX;
            int gridIndex = 0;
            int lastGridIndex = -1;
            float mod = 1.0f;
            for (int x = 0; x < imageWidth; x++)
            {
                int index = yImageWidth + x;
                int gridX = (int)Math.Floor(x * 1.0 / planeRegionGridSize);
                
                if (maskPtr[index])
                {
                    gridIndex = (gridX + gridIndexYOffset) * 6; ///for each clone grid!
                    // The squared magnitude of the normal is recomputed only when the cell changes
                    // along the row.
                    if (gridIndex != lastGridIndex)
                    {
                        float normalMagnitude = gridNormList[gridIndex] * gridNormList[gridIndex] + gridNormList[gridIndex + 1] * gridNormList[gridIndex + 1] + gridNormList[gridIndex + 2] * gridNormList[gridIndex + 2];
                        mod = normalMagnitude;
                    }

                    lastGridIndex = gridIndex;

                    //dot product without taking into account of sqrt((xyz)2) the magnitude of the normal vector
                    float dotproduct = 0;
                    // This is n·(q − p), where q is the plane point and p is the pixel. Squaring
                    // it, dividing by |n|² and taking the root gives the distance from the plane,
                    // and -sign restores the sign of n·(p − q). For example, n (0,0,2), q at z 0
                    // and p at z 5 give dot −10 and mod 4, so √(100/4) = 5 and the height is +5.
                    // Because the sign of the SVD normal is arbitrary, the side counted as
                    // positive depends on how the normal points.
                    dotproduct = gridNormList[gridIndex] * (gridNormList[gridIndex + 3] - xyzPtr[index * 3])
                        + gridNormList[gridIndex + 1] * (gridNormList[gridIndex + 4] - xyzPtr[index * 3 + 1])
                        + gridNormList[gridIndex + 2] * (gridNormList[gridIndex + 5] - xyzPtr[index * 3 + 2]);

                    float sign = 0;
                    sign = (dotproduct == 0 ? sign : (dotproduct > 0 ? 1 : -1));
                    float dotProductSqradnnormalMagnitude = -sign * Cudafy.GMath.Sqrt((dotproduct * dotproduct / mod));

                    // Pixels outside [rangeCheckMinZ, rangeCheckMaxZ] get 0, which
                    // BakeXYZMatrixesYAfterXFloat treats as no data.
                    if (dotProductSqradnnormalMagnitude < rangeCheckMinZ || dotProductSqradnnormalMagnitude > rangeCheckMaxZ)
                    {
                        ushortZPtr[index] = 0;
                    }
                    else
                    {
                        float solderOffset = 0;
                        {
                            if (offsetMode == 0)
                            {
                                solderOffset = (float)solderOffsetParam1 * dotProductSqradnnormalMagnitude + solderOffsetParam2;
                            }
                            else
                            {
                                sign = 0.0f;
                                float dotproductAbs = 0.0f;
                                if (dotProductSqradnnormalMagnitude > 0)
                                {
                                    dotproductAbs = dotProductSqradnnormalMagnitude;
                                    sign = 1;
                                }
                                else
                                {
                                    dotproductAbs = -1 * dotProductSqradnnormalMagnitude;
                                    sign = -1;
                                }

                                // The sign is split off so that the power applies to a
                                // non-negative base, which makes the mapping symmetric about zero.
                                // A distance equal to solderOffsetParam1 maps to itself.
                                solderOffset = sign * (float)solderOffsetParam1 * Cudafy.GMath.Pow((float)dotproductAbs / (float)solderOffsetParam1, solderOffsetParam2);
                            }

                            // The offset is converted back to zInc steps above z0. Offsets at or
                            // below z0 become 1, not 0, so they still count as data. For example,
                            // with offset 25, z0 5 and zInc 0.1, the result is 200.
                            ushortZPtr[index] = (ushort)(solderOffset > z0 ? (solderOffset - z0) / zInc : 1);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Calculates the x coordinate of an image column.
        /// </summary>
        /// <param name="xInc">x increment (1 unit)</param>
        /// <param name="x0">x origin</param>
        /// <param name="floatXList">List of x values to speed up processing</param>
        unsafe static void BakeXYZMatrixesXBeforeYFloat(int x, float xInc, float x0, float[] floatXList)
        {
            // This fills one entry of a per-column lookup table, which BakeXYZMatrixesYAfterXFloat
            // reads for every row.
            floatXList[x] = x * xInc + x0;
        }

        /// <summary>
        /// Converts floating point x y z coordinates into fixed point image (ushort Z) and binary image point (maskPointer).
        /// </summary>
        /// <param name="imageWidth">Width of the image</param>
        /// <param name="imageHeight">Length of the image</param>
        /// <param name="xInc">x increment (1 unit)</param>
        /// <param name="yInc">y increment (1 unit)</param>
        /// <param name="zInc">z increment (0.1um)</param>
        /// <param name="x0">x origin</param>
        /// <param name="y0">y origin</param>
        /// <param name="z0">z origin</param>
        /// <param name="xyzPtr">array of x y z data in row major order.</param>
        /// <param name="maskPtr">Mask which says which point in xyz array is a data point</param>
        /// <param name="ushortZPtr">Z image</param>
        /// <param name="floatXList">List of x values to speed up processing.</param>
        unsafe static void BakeXYZMatrixesYAfterXFloat(int y, int imageWidth, int imageHeight, float xInc, float yInc, float zInc, float x0, float y0, float z0, float* xyzPtr, bool* maskPtr, ushort* ushortZPtr, float[] floatXList)
        {
            int yImageWidth = y * (int)imageWidth;
            float yCoord = (y * yInc + y0);
            int index2 = 0;
            int index = 0;

            for (int x = 0; x < imageWidth; x++)
            {
                index = yImageWidth + x;
                index2 = index * 3;

                // The mask is rebuilt from z alone, where a non-zero z means a data point. The xyz
                // of unmasked points is left untouched and must not be read.
                maskPtr[index] = ushortZPtr[index] != 0;
                if (maskPtr[index])
                {
                    xyzPtr[index2] = floatXList[x];
                    xyzPtr[index2 + 1] = yCoord;
                    // This is the inverse of the conversion in RangeCheckMap: z = count * zInc +
                    // z0.
                    xyzPtr[index2 + 2] = ushortZPtr[index] * zInc + z0;
                }
            }
        }


        /// <summary>
        /// Calculates the feature point of a board mark from the central part of the z distribution of its xyz data.
        /// </summary>
        /// <param name="i">index of the mark</param>
        /// <param name="imageWidth">Width of the image</param>
        /// <param name="imageHeight">Height of the image</param>
        /// <param name="markTopLeftXArrayClone">x of the top left corner of each mark</param>
        /// <param name="markTopLeftYArrayClone">y of the top left corner of each mark</param>
        /// <param name="xyzPtr">array of x y z data in row major order.</param>
        /// <param name="maskPtr">Mask which says which point in xyz array is a data point</param>
        /// <param name="markPointFeatureArrayPtr">feature point of each mark, x y z</param>
        /// <param name="markWidth">Width of a mark</param>
        /// <param name="markHeight">Height of a mark</param>
        unsafe static void AveragePtTocalculateMarkFeatureA(int i, int imageWidth, int imageHeight, ushort[] markTopLeftXArrayClone, ushort[] markTopLeftYArrayClone, float* xyzPtr, bool* maskPtr, float* markPointFeatureArrayPtr, int markWidth, int markHeight)
        {
            int counter = 0;
            // The upper bounds are exclusive and clamped to the last column and row, so the last
            // image column and row are never sampled.
            int markXMin = (int)Cudafy.GMath.Max(0, (float)markTopLeftXArrayClone[i]); ///the rectangle to search withing for mark points
            int markXMax = (int)Cudafy.GMath.Min(markTopLeftXArrayClone[i] + markWidth, imageWidth - 1);
            int markyMin = (int)Cudafy.GMath.Max(0, (float)markTopLeftYArrayClone[i]);
            int markyMax = (int)Cudafy.GMath.Min(markTopLeftYArrayClone[i] + markHeight, imageHeight - 1);

            List<float> xListTemp = new List<float>();
            List<float> yListTemp = new List<float>();
            List<float> zListTemp = new List<float>();
            List<int> indicesTemp = new List<int>();
            for (int y = markyMin; y < markyMax; y++)
            {
                int yImageWidth = y * (int)imageWidth;
                for (int x = markXMin; x < markXMax; x++)
                {
                    int index = yImageWidth + x;
                    if (maskPtr[index])
                    {
                        int index2 = index * 3;
                        xListTemp.Add(xyzPtr[index2]);
                        yListTemp.Add(xyzPtr[index2 + 1]);
                        zListTemp.Add(xyzPtr[index2 + 2]);
                        indicesTemp.Add(counter);
                        counter++;
                    }
                }
            }

            float xmean1 = 0;
            float ymean1 = 0;
            float zmean1 = 0;

            if (zListTemp.Count > 0)
            {
                float[] zAsc = zListTemp.ToArray();
                int[] indices = indicesTemp.ToArray();
                // The z values are sorted together with their insertion indices, so the indices
                // can look up the matching x and y.
                Array.Sort(zAsc, indices);

                //calcaulte mean z from approximately min z; find central mass of z distribution.
                counter = 0;
                //average 60% of centre distribution of ordered points
                for (int ii = (int)(indices.Length * 0.2); ii >= 0 && ii < indices.Length * 0.8; ii++)
                {
                    xmean1 += xListTemp[indices[ii]];
                    ymean1 += yListTemp[indices[ii]];
                    zmean1 += zListTemp[indices[ii]];
                    counter++;
                }
            }

            //index the feature point
            int index1 = (i) * 3;
            // feature point is the central mass in the rectangle area
            markPointFeatureArrayPtr[index1] = xmean1 / counter;
            markPointFeatureArrayPtr[index1 + 1] = ymean1 / counter;
            markPointFeatureArrayPtr[index1 + 2] = zmean1 / counter;
        }
    }
}
