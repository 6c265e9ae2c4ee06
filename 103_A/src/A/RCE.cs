using System;
using ImageGear.Core;
using ImageGear.Vector;

namespace A
{
    /// <summary>
    /// Writes a vector page to the binary metafile that OCE reads: one picture whose VDC extent is
    /// the drawing's extent, with each line and polyline of the drawing's content as a polyline of
    /// 16-bit integer points, the reader's default VDC type and precision.
    /// </summary>
    internal class RCE : NCE
    {
        public RCE(IntPtr A, int B) : base(A, B) { }

        public void ZG(FH A, int B, OBE C)
        {
            IntPtr content = IntPtr.Zero;
            ImGearVectorMinMax extent = default(ImGearVectorMinMax);
            UUD.DN(H, ref content);
            UUD.XL(content, ref extent);
            WriteElement(A, 0, 1, new byte[] { 0 });
            WriteElement(A, 1, 1, Words(1));
            WriteElement(A, 0, 3, new byte[] { 0 });
            WriteElement(A, 2, 6, Words((int)extent.m_xmin, (int)extent.m_ymin, (int)extent.m_xmax, (int)extent.m_ymax));
            WriteElement(A, 0, 4, new byte[0]);
            IntPtr entities = IntPtr.Zero;
            int count = 0;
            WrapperWindowsVector.get_block_entitycont(content, ref entities);
            WrapperWindowsVector.get_entitycont_count(entities, ref count);
            for (int i = 0; i < count; i++)
            {
                IntPtr entity = IntPtr.Zero;
                ImGearVectEntities type = ImGearVectEntities.BLOCK;
                WrapperWindowsVector.get_entitycont_entity(entities, i, ref entity);
                WrapperWindowsVector.get_entity_type(entity, ref type);
                if (type == ImGearVectEntities.EASYLINE)
                {
                    ImGearVectorPoint3D start = default(ImGearVectorPoint3D);
                    ImGearVectorPoint3D end = default(ImGearVectorPoint3D);
                    WrapperWindowsVector.get_easyline_startpt(entity, ref start);
                    WrapperWindowsVector.get_easyline_endpt(entity, ref end);
                    WriteElement(A, 4, 1, Words((int)start.m_x, (int)start.m_y, (int)end.m_x, (int)end.m_y));
                }
                else if (type == ImGearVectEntities.POLYLINE)
                {
                    IntPtr vertices = IntPtr.Zero;
                    int vertexCount = 0;
                    WrapperWindowsVector.get_polyline_vertexcont(entity, ref vertices);
                    WrapperWindowsVector.get_vertexcont_count(vertices, ref vertexCount);
                    int[] points = new int[2 * vertexCount];
                    for (int k = 0; k < vertexCount; k++)
                    {
                        ImGearVectorVertex vertex = default(ImGearVectorVertex);
                        WrapperWindowsVector.get_vertexcont_value(vertices, k, ref vertex);
                        points[2 * k] = (int)vertex.m_point.m_x;
                        points[2 * k + 1] = (int)vertex.m_point.m_y;
                    }
                    WriteElement(A, 4, 1, Words(points));
                }
            }
            WriteElement(A, 0, 5, new byte[0]);
            WriteElement(A, 0, 2, new byte[0]);
            A.TB();
        }

        private static byte[] Words(params int[] values)
        {
            byte[] data = new byte[values.Length * 2];
            for (int i = 0; i < values.Length; i++)
            {
                data[2 * i] = (byte)(values[i] >> 8);
                data[2 * i + 1] = (byte)values[i];
            }
            return data;
        }

        /// <summary>
        /// An element header holds the class in its top 4 bits, the id in the next 7 and the
        /// parameter length in the low 5 (31 for a length in the next word, up to 32767 bytes);
        /// parameters are padded to an even length.
        /// </summary>
        private static void WriteElement(FH stream, int elementClass, int id, byte[] parameters)
        {
            int header = (elementClass << 12) | (id << 5) | Math.Min(parameters.Length, 31);
            stream.XB(new byte[] { (byte)(header >> 8), (byte)header }, 0, 2);
            if (parameters.Length >= 31)
            {
                // The long form: the length follows in a word of its own (one partition).
                stream.XB(new byte[] { (byte)(parameters.Length >> 8), (byte)parameters.Length }, 0, 2);
            }
            stream.XB(parameters, 0, parameters.Length);
            if ((parameters.Length & 1) != 0)
            {
                stream.XB(new byte[1], 0, 1);
            }
        }
    }
}
