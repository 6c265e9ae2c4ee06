using System;

namespace AnnotationConversion
{
    /// <summary>
    /// How an image mark shows its image, as the legacy binary format keeps it: the orientation
    /// code (1 to 8) and three parameters: the fit mode, the alignment (vertical in the low four
    /// bits, horizontal in the next four) and the aspect ratio times 100000 (0 for 1).
    /// </summary>
    internal class OrientationData : SerialValue
    {
        public const int ParameterCount = 3;

        public int OrientationCode;

        public int[] Parameters = new int[ParameterCount];

        public static OrientationData Read(BinaryPageStream st, uint length)
        {
            OrientationData obj = new OrientationData();
            obj.OrientationCode = st.ReadInt32();
            for (int i = 0; i < ParameterCount; i++)
            {
                obj.Parameters[i] = st.ReadInt32();
            }
            return obj;
        }

        public override void WriteTo(BinaryPageStream st)
        {
            st.Write(OrientationCode);
            for (int i = 0; i < ParameterCount; i++)
            {
                st.Write(Parameters[i]);
            }
        }
    }
}
