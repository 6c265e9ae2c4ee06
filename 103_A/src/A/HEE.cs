using System;

namespace A
{
    internal class HEE
    {
public HEE()
        {
        }
        
        /// <summary>
        /// Wraps a native entity handle in the managed class for its type. A zero handle, or a type
        /// with no case here, gives null.
        /// </summary>
        public static ImageGear.Vector.ImGearVectorEntity A(nint handle)
        {
            if ((handle == System.IntPtr.Zero))
            {
                return null;
            }
            // UNKNOWN is the starting value, so if UUD.AE leaves it unchanged the result is null.
            ImageGear.Vector.ImGearVectEntities entityType = ImageGear.Vector.ImGearVectEntities.UNKNOWN;
            UUD.AE(handle, ref entityType);
            ImageGear.Vector.ImGearVectEntities type = entityType;
            switch (type)
            {
                case ImageGear.Vector.ImGearVectEntities.EASYLINE:
                    return new ImageGear.Vector.ImGearVectorEntityEasyline(handle);
                case ImageGear.Vector.ImGearVectEntities.BLOCK:
                    return new ImageGear.Vector.ImGearVectorEntityBlock(handle);
                case ImageGear.Vector.ImGearVectEntities.ARC:
                    return new ImageGear.Vector.ImGearVectorEntityArc(handle);
                case ImageGear.Vector.ImGearVectEntities.BEZIER_CURVE:
                    return new ImageGear.Vector.ImGearVectorEntityBeziercurve(handle);
                case ImageGear.Vector.ImGearVectEntities.BEZIER_SURFACE:
                    return new ImageGear.Vector.ImGearVectorEntityBeziersurface(handle);
                case ImageGear.Vector.ImGearVectEntities.CONNECTION:
                    return new ImageGear.Vector.ImGearVectorEntityConnection(handle);
                case ImageGear.Vector.ImGearVectEntities.EASY_SURFACE:
                    return new ImageGear.Vector.ImGearVectorEntityEasysurface(handle);
                case ImageGear.Vector.ImGearVectEntities.ELLIPSE:
                    return new ImageGear.Vector.ImGearVectorEntityEllipse(handle);
                case ImageGear.Vector.ImGearVectEntities.FIGURE:
                    return new ImageGear.Vector.ImGearVectorEntityFigure(handle);
                case ImageGear.Vector.ImGearVectEntities.NURBS_CURVE:
                    return new ImageGear.Vector.ImGearVectorEntityNURBScurve(handle);
                case ImageGear.Vector.ImGearVectEntities.NURBS_SURFACE:
                    return new ImageGear.Vector.ImGearVectorEntityNURBSsurface(handle);
                case ImageGear.Vector.ImGearVectEntities.POLYLINE:
                    return new ImageGear.Vector.ImGearVectorEntityPolyline(handle);
                case ImageGear.Vector.ImGearVectEntities.POLYLINEEX:
                    return new ImageGear.Vector.ImGearVectorEntityPolylineEx(handle);
                case ImageGear.Vector.ImGearVectEntities.RASTER:
                    return new ImageGear.Vector.ImGearVectorEntityRaster(handle);
                case ImageGear.Vector.ImGearVectEntities.TEXT:
                    return new ImageGear.Vector.ImGearVectorEntityText(handle);
                case ImageGear.Vector.ImGearVectEntities.VIEWPORT:
                    return new ImageGear.Vector.ImGearVectorEntityViewport(handle);
                case ImageGear.Vector.ImGearVectEntities.GEOMETRY:
                    return new ImageGear.Vector.ImGearVectorEntityGeometry(handle);
                case ImageGear.Vector.ImGearVectEntities.INSERTION:
                    return new ImageGear.Vector.ImGearVectorEntityInsertion(handle);
                case ImageGear.Vector.ImGearVectEntities.SOLID:
                    return new ImageGear.Vector.ImGearVectorEntitySolid(handle);
                default:
                    return null;
            }
        }
        
        /// <summary>
        /// Reads bytes up to the first zero, widening each byte to the char with the same code, so
        /// { 72, 105, 0, 33 } gives "Hi". Without a zero byte, the whole array is used.
        /// </summary>
        public static string B(byte[] bytes)
        {
            int length = 0;
            for (
            ; (length < bytes.Length); 
            length++)
            {
                if ((bytes[length] == 0))
                {
                    break;
                }
            }
            char[] chars = new char[length];
            for (int i = 0; (i < length); i++)
            {
                chars[i] = ((char)bytes[i]);
            }
            return new string(chars);
        }
        
        public static byte[] C(string text)
        {
            char[] chars = text.ToCharArray(0, text.Length);
            int count = 0;
            for (
            ; (count < chars.Length); 
            count++)
            {
                if ((chars[count] == 0))
                {
                    count++;
                    break;
                }
            }
            byte[] bytes = new byte[count];
            count = 0;
            for (
            ; (count < chars.Length); 
            count++)
            {
                bytes[count] = ((byte)chars[count]);
            }
            return bytes;
        }
    }
}
