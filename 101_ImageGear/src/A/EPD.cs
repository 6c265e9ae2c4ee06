/*
 * Reads numbers out of PDF basic objects. Fixed-point and integer objects are the two numeric
 * kinds accepted, and anything else counts as zero. B is the core conversion to fixed-point. C, D,
 * F and G build on B or E to read array entries and a six-entry matrix, and each of them disposes
 * every object it fetches with Get.
 */
using System;
using ImageGear.Formats.PDF;

namespace A
{
    class EPD
    {
        /// <summary>
        /// Returns the stored value without conversion, so a fixed object yields its raw
        /// fixed-point number and an integer object its plain integer. A null or non-numeric object
        /// gives 0, because both type tests then fail.
        /// </summary>
        public static int A(ImGearPDFBasObj obj)
        {
            if (obj is ImGearPDFBasFixed)
            {
                return (obj as ImGearPDFBasFixed).Value;
            }
            else if (obj is ImGearPDFBasInt)
            {
                return (obj as ImGearPDFBasInt).Value;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Always answers in fixed-point. Integers pass through IntToFixed, fixed values are
        /// returned as they are, and null or other types give 0.
        /// </summary>
        public static int B(ImGearPDFBasObj obj)
        {
            if (obj is ImGearPDFBasFixed)
            {
                return (obj as ImGearPDFBasFixed).Value;
            }
            else if (obj is ImGearPDFBasInt)
            {
                return ImGearPDF.IntToFixed((obj as ImGearPDFBasInt).Value);
            }
            else
            {
                return 0;
            }
        }

        public static int C(ImGearPDFBasArray array, uint index)
        {
            int result = 0;
            using (ImGearPDFBasObj imGearPDFBasObj = array.Get(index))
            {
                result = EPD.B(imGearPDFBasObj);
            }
            return result;
        }

        /// <summary>
        /// The result has one slot per array entry. Each entry is turned into fixed-point by B and
        /// then into a double, so an integer 3 becomes 3.0 and a non-numeric entry becomes 0.0. An
        /// empty array gives an empty result.
        /// </summary>
        public static double[] D(ImGearPDFBasArray array)
        {
            double[] values = new double[array.Length];
            for (int i = 0; i < values.Length; i++)
            {
                using (ImGearPDFBasObj imGearPDFBasObj = array.Get((uint)i))
                {
                    values[i] = ImGearPDF.FixedToDouble(EPD.B(imGearPDFBasObj));
                }
            }
            return values;
        }

        /// <summary>
        /// Both numeric kinds come out as the same double value, but the integer case is cast
        /// directly rather than going through fixed-point.
        /// </summary>
        public static double E(ImGearPDFBasObj obj)
        {
            if (obj is ImGearPDFBasFixed)
            {
                return ImGearPDF.FixedToDouble(EPD.B(obj));
            }
            if (obj is ImGearPDFBasInt)
            {
                return (double)(obj as ImGearPDFBasInt).Value;
            }
            return 0.0;
        }

        public static double F(ImGearPDFBasArray array, int index)
        {
            double result;
            using (ImGearPDFBasObj imGearPDFBasObj = array.Get((uint)index))
            {
                result = EPD.E(imGearPDFBasObj);
            }
            return result;
        }

        public static ImGearPDFFixedMatrix G(ImGearPDFBasDict dict)
        {
            ImGearPDFFixedMatrix result = new ImGearPDFFixedMatrix();
            using (ImGearPDFBasObj imGearPDFBasObj = dict.Get(new ImGearPDFAtom(JRD.B(18761))))
            {
                // When the entry is not an array, the matrix is returned as its default
                // constructor left it. Otherwise array entries 0 to 5 fill A, B, C, D, H and V in
                // that order.
                if (imGearPDFBasObj.Type == ImGearPDFBasicType.ARRAY)
                {
                    ImGearPDFBasArray matrixArray = imGearPDFBasObj as ImGearPDFBasArray;
                    result.A = EPD.C(matrixArray, 0u);
                    result.B = EPD.C(matrixArray, 1u);
                    result.C = EPD.C(matrixArray, 2u);
                    result.D = EPD.C(matrixArray, 3u);
                    result.H = EPD.C(matrixArray, 4u);
                    result.V = EPD.C(matrixArray, 5u);
                }
            }
            return result;
        }
    }
}
