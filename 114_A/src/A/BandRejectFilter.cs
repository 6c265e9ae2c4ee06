/*
 * Builds a band-reject filter kernel in the frequency domain. The constructor hands every argument
 * to the base class, then rejects any cutoff frequency that is not below the filter order.
 * IGearPImageX fills a caller-supplied array row by row. For each cell it maps GetFreq(x, y)
 * through one remap formula and passes the result to the base shape function chosen by the filter
 * kind.
 */
using System;
using ImageGear.Core;
using ImageGear.FreqIP;

namespace A
{
    // Band Reject Filter
    internal sealed class BandRejectFilter : GZE
    {
        public BandRejectFilter(ImGearRasterPage rasterPage, ImGearFreqIPFilterBrands iFilterKind, double dStandardDeviation,
            double dTruncationRatio, int iFilterOrder, double dFilterCutoffFreq)
            : base(rasterPage, iFilterKind, dStandardDeviation, dTruncationRatio, iFilterOrder, dFilterCutoffFreq)
        {
            // The negated less-than also throws for a NaN cutoff. Equal values throw too, because
            // they would make dSq zero and flatten the remapped values to 0.
            if (!(m_dFilterCutoffFreq < m_iFilterOrder))
            {
                String msg = TZE.B(1557) + m_dFilterCutoffFreq.ToString(TZE.B(1252)) + TZE.B(1606) +
                             m_iFilterOrder.ToString(TZE.B(1252)) + TZE.B(1679);
                ImGearException.ThrowError(ImGearErrorCodes.ILLEGAL_ARGUMENT, msg);
            }
        }

        /// <summary>
        /// pdKernelArray is filled row-major with m_iKernelWidth columns, so it needs at least
        /// m_iKernelWidth * m_iKernelHeight elements.
        /// </summary>
        protected override void IGearPImageX(double[] pdKernelArray)
        {
            // Worked example: cutoff 2 and order 4 give dS = 8 and dSq = 2. A frequency equal to
            // the cutoff then maps to 2*2/(8-4) = 1, and frequency 1 maps to 2/7, about 0.29.
            double dS = m_dFilterCutoffFreq*m_iFilterOrder;
            double dSq = m_iFilterOrder - m_dFilterCutoffFreq;
            // One scratch row is refilled for each y before being copied out.
            double[] newKernel = new double[m_iKernelWidth];

            double fC, fVal;
            int y;
            // A kind not listed here leaves pdKernelArray unchanged.
            switch (m_iFilterKind)
            {
                case ImGearFreqIPFilterBrands.IDEAL:
                    for (y = 0; y < m_iKernelHeight; ++y)
                    {
                        int x;
                        for (x = 0; x < m_iKernelWidth; ++x)
                        {
                            fC = GetFreq(x, y);
                            // Any fC equal to the cutoff maps to exactly 1. As fC*fC nears dS the
                            // value grows without bound, and above sqrt(dS) the denominator turns
                            // negative, which the next line folds back.
                            fVal = dSq*fC/(dS - fC*fC);
                            fVal = Math.Abs(fVal); // must be positive
                            newKernel[x] = IdealFreqIP(fVal);
                        }
                        // Places the finished row at offset y * m_iKernelWidth.
                        System.Array.Copy(newKernel, 0, pdKernelArray, y*m_iKernelWidth, m_iKernelWidth);
                    }
                    break;
                // Uses the same remap as the IDEAL case; only the shape function differs.
                case ImGearFreqIPFilterBrands.BUTTERWORTH:
                    for (y = 0; y < m_iKernelHeight; ++y)
                    {
                        int x;
                        for (x = 0; x < m_iKernelWidth; ++x)
                        {
                            fC = GetFreq(x, y);
                            fVal = dSq*fC/(dS - fC*fC);
                            fVal = Math.Abs(fVal);
                            newKernel[x] = ButterworthFreqIP(fVal);
                        }
                        System.Array.Copy(newKernel, 0, pdKernelArray, y*m_iKernelWidth, m_iKernelWidth);
                    }
                    break;
                case ImGearFreqIPFilterBrands.GAUSSIAN:
                    for (y = 0; y < m_iKernelHeight; ++y)
                    {
                        int x;
                        for (x = 0; x < m_iKernelWidth; ++x)
                        {
                            fC = GetFreq(x, y);
                            fVal = dSq*fC/(dS - fC*fC);
                            fVal = Math.Abs(fVal); // must be positive
                            newKernel[x] = GaussianFreqIP(fVal);
                        }
                        System.Array.Copy(newKernel, 0, pdKernelArray, y*m_iKernelWidth, m_iKernelWidth);
                    }
                    break;
                case ImGearFreqIPFilterBrands.CHEBYSHEV_I:
                    for (y = 0; y < m_iKernelHeight; ++y)
                    {
                        int x;
                        for (x = 0; x < m_iKernelWidth; ++x)
                        {
                            fC = GetFreq(x, y);
                            fVal = dSq*fC/(dS - fC*fC);
                            fVal = Math.Abs(fVal);
                            newKernel[x] = Chebyshev1FreqIP(fVal);
                        }
                        System.Array.Copy(newKernel, 0, pdKernelArray, y*m_iKernelWidth, m_iKernelWidth);
                    }
                    break;
                // This is the last kind handled, with the same per-row loop and copy.
                case ImGearFreqIPFilterBrands.CHEBYSHEV_II:
                    for (y = 0; y < m_iKernelHeight; ++y)
                    {
                        int x;
                        for (x = 0; x < m_iKernelWidth; ++x)
                        {
                            fC = GetFreq(x, y);
                            fVal = dSq*fC/(dS - fC*fC);
                            fVal = Math.Abs(fVal); // must be positive
                            newKernel[x] = Chebyshev2FreqIP(fVal);
                        }
                        System.Array.Copy(newKernel, 0, pdKernelArray, y*m_iKernelWidth, m_iKernelWidth);
                    }
                    break;
            }
        }
    }
}
