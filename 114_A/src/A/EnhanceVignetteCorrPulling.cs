/*
 * Three image effects work on ImGear DIBs cast to SK. The first repaints an image with brush dabs
 * placed on a jittered grid and visited in pseudo-random order. The second pads an image with a
 * smooth two-colour gradient frame. The third remaps every pixel within a radius of a point from a
 * snapshot of that area. KVE.J, LVE.B and OVE.A are the entry points: KVE builds its brush mask in
 * its constructor before Apply runs, and OVE builds an NVE, whose constructor fills the distance
 * table that MVE.SH reads. KVE and LVE return new images except on a non-positive radius or width,
 * while OVE edits the input's pixel array in place and returns that same object.
 */
using System;
using ImageGear;
using ImageGear.Core;
using ImageGear.Display;
using ImageGear.Formats;
using ImageGear.Processing;
using ImageGear.Processing.ImageClean;

namespace A
{
internal class CVE
{
    public const  int A = 0;
    public const  int B = 1;
    public const  int C = 2;
    public const  int D = 3;
    public const  int E = 255;
    public const  int F = 3;
    public const  int G = 3;
    public const  int H = 1;
    public const  int I = 20;
    public const  int J = 6;
    public const  int K = 2;
    public const  int L = 5;
    public const  int M = 5;
    public const  double N = 1.1;
    public const  double O = 2; 
    public const  int P = 5;
    public const  int Q = 2;
    public const  int R = 2;

}


internal class DVE
{
    public const  double A = 11811.023622047243;
    public const  double B = A;
    public const  double C = 8;
    public const  double D = 4;
    public const  double E = 0.95;
    public const  double F = 1.05;
    public const  int G = 80;
}
    
    
internal class EVE
{
    public const ImGearICUnits A = ImGearICUnits.MM;
    public const  double B = 1;
    public const  double C = 3;
    public const ImGearICDirection D = ImGearICDirection.HORIZONTAL;
    public const  int E = 4;
    public const  int F = 2;
    public const  double G = 10;
    public const  double H = 10;
    public const  double I = 0.5;
    public const  int J = 3;
    public const  int K = 2;
}

internal class FVE
{
    public const ImGearICUnits A = ImGearICUnits.MM;
    public const  double B = 10;
    public const  double C = 1;
    public const ImGearICDirection D = ImGearICDirection.HORIZONTAL;
    public const  double E = 1;
}

internal class GVE
{
    public const  int A = -1;
    public const  int B = -2;
}
    
    
internal class HVE
{
    public const  int A = 1;
    public const  int B = 2;
    public const  int C = 3;
    public const  int D = 4;
    public const  int E = 5;
}
    
    
/// <summary>
/// Jitter source for KVE: a 32-bit linear congruential generator whose output is folded into a
/// window around zero.
/// </summary>
internal class IVE
{
    /// <summary>
    /// Advanced on each call with wrap-around uint arithmetic, so a given seed always yields the
    /// same sequence.
    /// </summary>
    private uint state;
    private uint range;
    
    public IVE(int _size, uint _seed)
    {
	   state = _seed;
	   range = (uint) _size;
    }
    
    /// <summary>
    /// state % range lies in [0, range), and subtracting range/2 wraps below zero in uint. A caller
    /// that casts to int therefore gets an offset in [-range/2, range - range/2 - 1]. With range 4,
    /// remainders 0..3 become -2, -1, 0, 1.
    /// </summary>
    public uint C()
    {
	   state = 1664525u * state + 1013904223u;
	   return state % range - range / 2;
    }
}
    
    
/// <summary>
/// Hands out the integers 0.._size-1 in a fixed pseudo-random order with no repeats.
/// </summary>
internal class JVE
{
    /// <summary>
    /// The values not yet drawn are always numbers[0..count).
    /// </summary>
    private uint[] numbers;
    private uint seed;
    private int count;
    public JVE(int _size, uint _seed)
    {
	   numbers = new uint[_size];
	   for (int i = 0; i < _size; i++)
		  numbers[i] = unchecked((uint) i);
	   seed = _seed; 
	   count = _size;
    }
    /// <summary>
    /// Each call takes an LCG index below count, returns that entry, moves the last live entry into
    /// its slot and shrinks count. After _size calls every value has come out exactly once, and one
    /// more call would take a remainder by a zero count. Seed 1, count 10: (1664525 + 1013904223) %
    /// 10 = 8, so 8 is returned, slot 8 takes 9 and count becomes 9. The chosen index becomes the
    /// next seed.
    /// </summary>
    public uint D()
    {
	   //Linear Congruent RNG (http://en.wikipedia.org/wiki/Linear_congruential_generator)
	   seed = unchecked((uint)( ( 1664525u * seed + 1013904223u ) % count) );
	
	   //Select the RN.
	   uint value = numbers[seed];
	   
	   //We don't want to use this RN again, so move it beyond the range of the generator.
	   numbers[seed] = numbers[--count];
	   
	   //Return the selected RN.
	   return value;
    }
}
    
    
/// <summary>
/// Repaints an image with dabs: each dab takes the colour of one jittered sample pixel and spreads
/// it over a brushWidth square, weighted by the brush mask.
/// </summary>
internal class KVE
{
    /// <summary>
    /// Twice the radius, so it is always even.
    /// </summary>
    private int brushWidth;
    private ImGearBrushType brushType;
    /// <summary>
    /// Fill for the result before dabbing; null means the result starts as a copy of the source.
    /// </summary>
    private ImGearPixel bkColor;
    private SK source;
    /// <summary>
    /// Weights in 1/4096 units: 0 skips a cell and 4096 replaces it outright.
    /// </summary>
    private ushort[, ] brush;
    /// <summary>
    /// Allocated only for non-CIRCLE brushes; it holds the highest weight already written at each
    /// image pixel, indexed [row, column].
    /// </summary>
    private ushort[, ] prev;
    /// <summary>
    /// Capped at radius*3/4, and at 1 for non-CIRCLE brushes, where it only switches seam blending
    /// on or off.
    /// </summary>
    private int softEdge;
    
    public KVE(ImGearDIB src, int _radius, ImGearBrushType _brushType, int _softedge, ImGearPixel _bkColor)
    {
	   source = (SK) src;
		
	   brushWidth = _radius * 2;
	   brushType = _brushType;
	   // Integer arithmetic: radius 10 caps the soft edge at 7.
	   if (_softedge >= _radius * 3 / 4) 
		  _softedge = _radius * 3 / 4;
	   // The else below pairs with the inner if, so a null background leaves bkColor null and a
	   // non-CMYK image keeps the given pixel.
	   if (_bkColor != null)
		if (((int)source.ColorSpace.Value & 255) == (int)ImGearColorSpaceIDs.CMYK)
		    {
	            // For CMYK images the RGB background is converted: complement each channel, take
	            // the smallest as K and subtract it from the others. RGB (100,100,100) gives
	            // 0,0,0,155; RGB (255,128,0) gives 0,127,255,0.
	            this.bkColor = new ImGearPixel(4, source.BitsPerChannel);
	            if (_bkColor.ChannelCount >= 3)
		         {
			        byte r = (byte)(255 - _bkColor[0]);
			        byte g = (byte)(255 - _bkColor[1]);
			        byte b = (byte)(255 - _bkColor[2]);

			        byte m = r > g ? (g > b ? b : g) : (r > b ? b : r);

			        bkColor[0] = (int)(byte)(r - m);
			        bkColor[1] = (int)(byte)(g - m);
			        bkColor[2] = (int)(byte)(b - m);
			        bkColor[3] = m;
			      }
		     }
	       else
	           bkColor = _bkColor;

	   brush = new ushort[brushWidth, brushWidth];
	   switch (_brushType)
	    {
	        case ImGearBrushType.CIRCLE:
	            // CIRCLE brushes get a flat disc with a soft rim _softedge wide.
	            H(brush, brushWidth, _softedge);
	            break;
	        default:
	            if (_softedge > 1)
	                _softedge = 1;
	            // Other brushes pass the radius as the soft edge, so their weight falls off from
	            // the centre across the whole disc; Apply ranks dabs by this weight.
	            H(brush, brushWidth, _radius);
	            prev = new ushort[src.Height, src.Width];
	            break;
	    }
	   softEdge = _softedge;
    }
    
    /// <summary>
    /// Fills buf with anti-aliased disc coverage in 1/4096 units. It walks one quadrant from the
    /// top row (largest y) down and integrates sqrt(r²-x²) across each unit cell using the closed
    /// form (x·sqrt(r²-x²) + r²·asin(x/r))/2. From that it subtracts the strip below y and, via
    /// norm, the area already given to higher rows of that column. Each value is then mirrored into
    /// all four quadrants. At radius 1 the single cell gets pi/4 ≈ 0.785, which becomes 4096 with
    /// no soft edge.
    /// </summary>
    internal static void H(ushort[, ] buf, int ext, int _softedge) {	
	   int _radius = ext / 2;
	   if (_softedge > _radius) _softedge = _radius;
	   int i, j;
	   double a2 = _radius;
	   // Per column, the area already assigned to cells in higher rows.
	   double[] norm = new double[_radius];
	   System.Array.Clear(norm, 0, _radius);
	   double y = _radius - 1, x = 0, limit;
	   for (j = 0; j < _radius; j++) {
		  // The x where the circle crosses the row's lower edge y; cells past it get nothing.
		  limit = Math.Sqrt(_radius * _radius - y * y);
		  for (i = 0, x = 0; i < _radius; i++, x++) {
			 double area = 0, dx = limit - x;
			 if (dx <= 0) area = 0; else {
				// Clip the integration span to this cell's width.
				if (dx >= 1) dx = 1;
				double x2 = x + dx, upper = x2 * Math.Sqrt(a2 * a2 - x2 * x2) + a2 * a2 * Math.Asin(x2 / a2),
					lower = x * Math.Sqrt(a2 * a2 - x * x) + a2 * a2 * Math.Asin(x / a2);
				area = (upper - lower) / 2 - y * dx - norm[i];
				if (area < 0) area = 0; norm[i] += area;
			 }
			 if (area > 1) area = 1;
			 double dist;
			 // Cells whose corner lies within _softedge of the rim are scaled linearly toward 0 at
			 // the rim. With radius 10 and soft edge 4, a corner at distance 8 keeps (10-8)/4,
			 // half its coverage.
			 if (_softedge > 0) {
				dist = Math.Sqrt(y * y + x * x);
				if (dist > _radius - _softedge) area *= (_radius - dist) / _softedge;
			 }
			 else area = area < 0.5 ? 0 : 1;
			 // Rounded to 1/4096 fixed point so Apply can blend with a right shift of 12.
			 int value = (int)(area * 4096 + 0.5) ;
			 buf[j, _radius + i] = (ushort) value;
			 buf[j, _radius - 1 - i] = (ushort)value;
			 buf[ext - 1 - j, _radius + i] = (ushort)value;
			 buf[ext - 1 - j, _radius - 1 - i] = (ushort)value;
		  }
		  y -= 1;
	   }
    }

    /// <summary>
    /// Starts the result as a background fill or a source copy, then stamps the brush at every
    /// jittered grid point in the order JVE gives. Brush colours always come from the unmodified
    /// source array; only the result is written.
    /// </summary>
    private SK Apply()
    {
	    int x0, y0, y1;
	
	    int ww = this.source.Width,  hh = this.source.Height;
    	// The value from P() serves as the element offset between rows in both source and result.
    	int bb = this.source.P();
    	int cc = this.source.ChannelCount, dd = this.source.BitsPerChannel;
    	bool issigned = this.source.Signed;
    
	    // A radius of 0 or less returns the input object itself, with no copy.
	    if (brushWidth <= 0) 
	        return source;
	
	    SK result = new SK(ww, hh, source.ColorSpace, source.ChannelDepths, true);
	    ImGearDIB.N((ImGearDIB)result, (ImGearDIB)source);
	
	    sbyte[] hsrc_data = null, hdst_data = null;
	    byte[] src_data = null, dst_data = null;
	    short[] ssrc_data = null, sdst_data = null;
	    ushort[] usrc_data = null, udst_data = null;
	    int[] isrc_data = null, idst_data = null; 
	    uint[] uisrc_data = null, uidst_data = null;
	    // Only the typed pair matching depth and signedness is set; any other depth leaves all of
	    // them null.
	    switch(dd) 
	    {
	        case 8:  
		        if (issigned) 
		        {
				   hsrc_data = (sbyte[]) source.A; 
				   hdst_data = (sbyte[]) result.A;
			    }  
		        else
			    {
				   src_data = (byte[]) source.A; 
				   dst_data = (byte[]) result.A;
			    }
		        break;
	        case 16:
		        if (issigned) 
		        {
				   ssrc_data = (short[]) source.A;
				   sdst_data = (short[]) result.A;
			    }  
		        else
			    {
				   usrc_data = (ushort[]) source.A;
				   udst_data = (ushort[]) result.A;
			    }
		        break;
	        case 32:
		        if (issigned) 
		        {
				   isrc_data = (int[]) source.A;
				   idst_data = (int[]) result.A;
			    }  
		        else 
			    {
				   uisrc_data = (uint[]) source.A;
				   uidst_data = (uint[]) result.A;
			    }
		        break;
	    }
	
	    if (bkColor != null)
	    {
		   // One row of background colour is built once and copied to every row at offset l*bb.
		   int k = 0; System.Array buffer = System.Array.CreateInstance(result.A.GetType().GetElementType(), ww * cc);
	
		   for (int i = 0; i < ww; i++)
	            switch (dd) 
	            {
	                case 8:
		                if (issigned)
		                {
				            sbyte[] h_buffer = (sbyte[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                h_buffer[k] = (sbyte)bkColor[j];
				                ++k;
				            }
		                }
		                else 
		                {
				            byte[] buffer1 = (byte[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                buffer1[k] = (byte)bkColor[j];
				                ++k;
				            }
		                }
		                break;
		
	                case 16:
		                if (issigned)
		                {
				            short[] buffer2 = (short[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                buffer2[k] = (short)bkColor[j];
				                ++k;
				            }
		                }
		                else 
		                {
				            ushort[] buffer3 = (ushort[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                buffer3[k] = (ushort)bkColor[j];
				                ++k;
				            }
		                }
		                break;
		
	                case 32:
		                if (issigned) 
		                {
				            int[] buffer4 = (int[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                buffer4[k] = bkColor[j];
				                ++k;
				            }
		                }
		                else 
		                {
				            uint[] buffer5 = (uint[]) buffer;
				            for (int j = 0; j < cc; j++)
				            {
				                buffer5[k] = (uint)bkColor[j];
				                ++k;
				            }
		                }
			            break;
		
	                default: 
			           break;
	           } //.	switch (dd)
		
	       for (int l = 0; l < hh; l++)
		        System.Array.Copy(buffer, 0, result.A, l * bb, ww * cc);
	    }
	    else
	        System.Array.Copy(source.A, 0, result.A, 0, hh * bb);

	    // Grid spacing follows the brush: integer (brushWidth - softEdge)/2 raised to 0.9, times
	    // 1.3, or times 2 when bkColor is set. At radius 10 with soft edge 0, 10^0.9 ≈ 7.94 gives
	    // step 10, or 15 with a background.
	    int step;
	    if (bkColor == null)
	        step = (int)(Math.Pow((double)((brushWidth - softEdge) / 2 ), 0.9) * 1.3 );
	    else
	        step = (int)(Math.Pow((double)((brushWidth - softEdge) / 2 ), 0.9) * 2 );

	    // At least 2, so IVE never takes a remainder by zero.
	    if (step < 2) 
	        step = 2;

	    // Grid size per axis: ww 100 with step 10 gives 11 points (0..100), and ww 105 gives 12,
	    // so the last point reaches the far edge.
	    int x5 = (int)((double)ww / step + 1.9999999 );
	    int y5 = (int)((double)hh / step + 1.9999999 );
	    int countPoints = x5 * y5;
	    // Fixed seeds make the dab order and jitter identical on every run.
	    JVE sr = new JVE(countPoints, 1);
	    IVE rand = new IVE(step, 3);
	    for (y1 = 0; y1 < countPoints; y1++)
	    {
		    int num = (int)sr.D();
		    x0 = num % x5 * step + (int)rand.C();
		    y0 = num / x5 * step + (int)rand.C();
    
    		// Clamp the sample pixel into the image; the brush itself may still overhang the
    		// edges.
    		if (x0 < 0) x0 = 0;
	    	else if (x0 >= ww) x0 = ww - 1;
	    	if (y0 < 0) y0 = 0;
     		else if (y0 >= hh) y0 = hh - 1;
    		int src_shift = y0 * bb + x0 * cc;
    
		    // Move to the brush's top-left corner and clip it: i0 and j1 skip brush columns and
		    // rows left of or above the image, while x10 and y10 stop at the right and bottom
		    // edges.
		    x0 -= (brushWidth + 1) / 2; y0 -= (brushWidth + 1) / 2;
		    int j1 = 0, i0 = 0, x10 = brushWidth, y10 = brushWidth;
		    if (x0 < 0) {i0 = -x0; x0 = 0;}
		    if (x0 + brushWidth > ww) x10 = ww - x0;
		    if (y0 < 0) {j1 = -y0; y0 = 0; }
		    if (y0 + brushWidth > hh) y10 = hh - y0;
		    for (int j = j1; j < y10; j++, y0++)
		    {
		        int dst_shift = y0*bb + x0*cc;
		        for (int i = i0, x = x0; i < x10; ++i, dst_shift += cc, ++x)
		        {
			        int val = brush[j, i];
			        if (val == 0) continue;
			        // CIRCLE dabs always blend. Other brushes blend only when soft edges are on
			        // and the weight is within 32 of the best weight already at the pixel, which
			        // softens the seam between neighbouring dabs.
			        if (brushType == ImGearBrushType.CIRCLE || (softEdge != 0 && val >= prev[y0, x] - 32 && val <= prev[y0, x] + 32))
			        {
				        if (brushType != ImGearBrushType.CIRCLE)
				            val = 2048 - (prev[y0, x] - val) * 64;
				        // Fixed-point blend dst*(4096-val) + src*val >> 12. For 8- and 16-bit data
				        // this fits in int (65535·4096 < 2^31), and 32-bit data goes through long.
				        switch (dd)
				        {
				            case 8:
					            if (issigned)
						            for (int n = 0; n < cc; n++)
							            hdst_data[dst_shift + n] = (sbyte)((hdst_data[dst_shift + n] * (4096 - val) + hsrc_data[src_shift + n] * val) >> 12);
					            else 
						            for (int n = 0; n < cc; n++)
							            dst_data[dst_shift + n] = (byte)((dst_data[dst_shift + n] * (4096 - val) + src_data[src_shift + n] * val) >> 12);
					            break;
				            case 16:
					            if (issigned)
						            for (int n = 0; n < cc; n++)
							            sdst_data[dst_shift + n] = (short)((sdst_data[dst_shift + n] * (4096 - val) + ssrc_data[src_shift + n] * val) >> 12);
				                else
							        for (int n = 0; n < cc; n++)
								        udst_data[dst_shift + n] = (ushort)((udst_data[dst_shift + n] * (4096 - val) + usrc_data[src_shift + n] * val) >> 12);
					            break;
				            case 32:
					            if (issigned)
						            for (int n = 0; n < cc; n++)
							            idst_data[dst_shift + n] = (int)(((long)idst_data[dst_shift + n] * (long)(4096 - val) + (long)isrc_data[src_shift + n] * val) >> 12);
					            else 
						            for (int n = 0; n < cc; n++)
							            uidst_data[dst_shift + n] = (uint)(((long)uidst_data[dst_shift + n] * (long)(4096 - val) + (long)uisrc_data[src_shift + n] * val) >> 12);
					            break;
				        } //switch (dd)

			        }
			        else if (brushType != ImGearBrushType.CIRCLE) {
				        // Otherwise only a weight above every earlier one at this pixel takes it,
				        // copying all channels of the sample and becoming the new bar. Each pixel
				        // thus ends with the colour of the dab that weighs it most.
				        if (val > prev[y0, x]) {
					        System.Array.Copy(source.A, src_shift, result.A, dst_shift, cc); 
					        prev[y0, x] = (ushort)val;
				        }
			        }
		        } //.for
	        } //.	for (... j..)
	    } //.	  for (y1 = 0; y1 < countPoints; y1++)
	    return result;
    }
    
    /// <summary>
    /// The brush and background are fixed at construction, then a single Apply produces the result.
    /// </summary>
    static public ImGearDIB J(ImGearDIB dib, int radius, ImGearBrushType brushType, int softedge, ImGearPixel bkColor)
    {
	    KVE vignetteEngine = new KVE(dib, radius, brushType, softedge, bkColor);
	    return vignetteEngine.Apply();
    }
}


internal class LVE
{  

    public LVE()
    {
    }

    /// <summary>
    /// Smoothstep between two pixels: from + (to - from)(3d² - 2d³), giving rowFrom at d=0 and
    /// rowTo at d=1. From 0 to 255 at d=0.5: -510·0.125 + 765·0.25 = 127.5, stored as 127, because
    /// the cast to the channel type truncates.
    /// </summary>
    private static void Interpolate(ImGearPixelArray rowDst, int nrow,
		ImGearPixelArray rowTo, int toIndex,
		ImGearPixelArray rowFrom, int fromIndex,
		int bitsPerChannel, bool isSigned, double distance)
    {
	    double distance2 = distance * distance;
	    double distance3 = distance2 * distance;
	
	    switch (bitsPerChannel)
	    {
	        case 8:
	            for (int c = 0; c < rowDst.ChannelCount; ++c)
	            {
	                if (isSigned)
	                {
		                double c3 = 2.0 * ((sbyte)rowFrom[fromIndex, c] - (sbyte)rowTo[toIndex, c]);
		                double c2 = -3.0 * ((sbyte)rowFrom[fromIndex, c] - (sbyte)rowTo[toIndex, c]);

		                rowDst[nrow, c] = (int) ((sbyte) (c3 * distance3 + c2 * distance2 + (sbyte)rowFrom[fromIndex, c]));
	                }
	                else
	                {
		                double c3 = 2.0 * (rowFrom[fromIndex, c] - rowTo[toIndex, c]);
		                double c2 = -3.0 * (rowFrom[fromIndex, c] - rowTo[toIndex, c]);

		                rowDst[nrow, c] = (int) ((byte) (c3 * distance3 + c2 * distance2 + rowFrom[fromIndex, c]));
	                }
	            }
	            break;
	        case 16:
	            for (int c = 0; c < rowDst.ChannelCount; ++c)
	            {
	                if (isSigned)
	                {
		                double c3 = 2.0 * ((short)rowFrom[fromIndex, c] - (short)rowTo[toIndex, c]);
		                double c2 = -3.0 * ((short)rowFrom[fromIndex, c] - (short)rowTo[toIndex, c]);

		                rowDst[nrow, c] = (int) ((short) (c3 * distance3 + c2 * distance2 + (short)rowFrom[fromIndex, c]));
	                }
	                else
	                {
		                double c3 = 2.0 * ((ushort)rowFrom[fromIndex, c] - (ushort)rowTo[toIndex, c]);
		                double c2 = -3.0 * ((ushort)rowFrom[fromIndex, c] - (ushort)rowTo[toIndex, c]);

		                rowDst[nrow, c] = (int) ((ushort) (c3 * distance3 + c2 * distance2 + (ushort)rowFrom[fromIndex, c]));
	                }
	            }
	            break;
	        case 32:
	            for (int c = 0; c < rowDst.ChannelCount; ++c)
	            {
		            double c3 = 2.0 * (rowFrom[fromIndex, c] - rowTo[toIndex, c]);
		            double c2 = -3.0 * (rowFrom[fromIndex, c] - rowTo[toIndex, c]);

		            rowDst[nrow, c] = (int) (c3 * distance3 + c2 * distance2 + rowFrom[fromIndex, c]);
	            }
	            break;
	    }
    }

    /// <summary>
    /// The input width is doubled, and the result grows by that many pixels per axis. Bands of that
    /// width are painted inward from every edge, going from downColor at the outer edge to upColor
    /// on the inside. The source is then pasted near the middle, covering the inner part of the
    /// bands.
    /// </summary>
    public static ImGearDIB B(ImGearDIB dib, int width, int offset, int angle, ImGearPixel upColor, ImGearPixel downColor)
    {
	    if (width <= 0) return dib;
	    int i, j, i0, i1;

	    SK srcDib = (SK)dib;
	    int channelCount = srcDib.ChannelCount;
	    int bitsPerChannel = srcDib.BitsPerChannel;
	    bool isSigned = srcDib.Signed;
	    int w = srcDib.Width, h = srcDib.Height;
	
	    width *= 2;
	    SK vgnDib = new SK(w + width, h + width, srcDib.ColorSpace, srcDib.ChannelDepths, true);
	    ImGearDIB.N((ImGearDIB)vgnDib, (ImGearDIB)srcDib);
	
	    // After width-1 steps distance reaches 1, and the clamp catches rounding overshoot. An
	    // input width of 1 makes width 2 and the factor 1.
	    double distanceFactor = (double)1/ (width - 1);
	    double distance = 0.0;
	    int vgnDibWidth = vgnDib.Width, vgnDibHeight = vgnDib.Height;
	    ImGearPixelArray upRow = new ImGearPixelArray(1, channelCount, bitsPerChannel);
	    ImGearPixelArray downRow = new ImGearPixelArray(1, channelCount, bitsPerChannel);
	    for (i = 0; i < channelCount; ++i)
	    {
		    upRow[0, i]   = upColor[i];
		    downRow[0, i] = downColor[i];
	    }
	
	    ImGearPixelArray inRow = new ImGearPixelArray(w - width, channelCount, bitsPerChannel);
	    ImGearPixelArray upRect = new ImGearPixelArray(width, channelCount, bitsPerChannel);
	
	    ImGearPixelArray upRectVert = new ImGearPixelArray(width, channelCount, bitsPerChannel);
	    ImGearPixelArray downRectVert = new ImGearPixelArray(width, channelCount, bitsPerChannel);
	
	    // upRect[k] runs from downColor at k=0 to upColor at k=width-1: the colour at depth k into
	    // the top or bottom band.
	    i1 = 0; i = 0; distance = 0;
	    for (; i1 < width; ++i1)
	    {
		    if (distance > 1) 
		       distance = 1;
		    Interpolate(upRect, i1, upRow, 0, downRow, 0, bitsPerChannel, isSigned, distance);
		    distance += distanceFactor;
	    }
	
	    int vgnDibWidthSize = vgnDibWidth - width;
	
	    // Corners: for band row i1, the left piece blends from downColor at the outer column to
	    // upRect[i1] at the inner one, and the right piece mirrors it. The matching bottom row
	    // gets the same pieces, so row 0 is entirely downColor.
	    for (i1 = 0; i1 < width; ++i1)
	    {
		    i = 0;
		    distance = 0;
		    for (; i < width; ++i)
		    {
			    if (distance > 1) 
			        distance = 1;
			    Interpolate(upRectVert, i, upRect, i1, downRow, 0, bitsPerChannel, isSigned, distance);
			    Interpolate(downRectVert, i, downRow, 0, upRect, i1, bitsPerChannel, isSigned, distance);

			    distance += distanceFactor;
		    }
		    vgnDib.UpdateRowFrom(0, i1, upRectVert);
		    vgnDib.UpdateRowFrom(vgnDibWidthSize, i1, downRectVert);
		    vgnDib.UpdateRowFrom(0, vgnDibHeight - 1 - i1, upRectVert);
		    vgnDib.UpdateRowFrom(vgnDibWidthSize, vgnDibHeight - 1 - i1, downRectVert);
	    }
	
	    // Between the corners each band row is a flat run of upRect[i1] over columns width..w-1.
	    for (i1 = 0; i1 < width; i1++)
	    {
		    for (i0 = 0; i0 < w - width; i0++) 
		    {
			    System.Array.Copy(upRect.A, i1 * channelCount, inRow.A, i0 * channelCount, channelCount);
		    }
		    vgnDib.UpdateRowFrom(width, i1, inRow);
		    vgnDib.UpdateRowFrom(width, vgnDibHeight - 1 - i1, inRow);
	    }
	
	    vgnDibWidthSize = vgnDibWidth - width;
	    // Side strips for rows width..h-1 reuse the last corner pieces, whose inner end is
	    // upRect[width-1], which is upColor.
	    for (i1 = 0; i1 < h - width; i1++)
	    {
		    vgnDib.UpdateRowFrom(0, i1 + width, upRectVert);
		    vgnDib.UpdateRowFrom(vgnDibWidthSize, i1 + width, downRectVert);
	    }
	
	    // The paste position starts at width/2, is pulled back by offset along the angle and is
	    // clamped to [0, width]. Width 20, offset 5 and angle 0 give x 5 and y 10.
	    double rad = (angle * 3.14159) / 180.0;
	    i0 = (int)(width/2 - offset*Math.Cos(rad) + 0.5);
	    i1 = (int)(width/2 - offset*Math.Sin(rad) + 0.5);
	    if (i0 < 0) 
	        i0 = 0; 
	    else if (i0 > width) 
	        i0 = width;
	    if (i1 < 0) 
	        i1 = 0; 
	    else if (i1 > width) 
	        i1 = width;
	
	    for (j = 0; j < h; j++)
	    {
                 ImGearPixelArray row = srcDib.GetRowCopy(0, j, w);
                 vgnDib.UpdateRowFrom(i0, i1 + j, row);
	    }
	    return vgnDib;
   }
}

/// <summary>
/// Each pixel within BC of AC is replaced from the snapshot CC at its offset scaled by a factor
/// looked up from DC by distance, using nearest or bilinear sampling. Writes go into Z's own array,
/// while reads come only from CC, so earlier writes never feed later reads.
/// </summary>
internal class MVE : OL
{
    protected ImGearPoint AC;
    protected int BC;
    protected SK Z;
    protected SK CC;
    /// <summary>
    /// Scale factor per whole-pixel distance from AC, filled by the subclass.
    /// </summary>
    protected double[] DC;
    /// <summary>
    /// True selects bilinear sampling; false copies the truncated source pixel.
    /// </summary>
    protected bool EC;
    protected ImGearPixel FC;
    
    public MVE(SK src, ImGearPoint point,  int radius, bool jump, 
            ImGearPixel bkgnColor, int erosionLimit, int templateType, IImGearRectangle roi) : base(src, erosionLimit, templateType, roi)
    {
	    this.Z = src;
	    this.AC = point;
	    this.BC = radius;
	    this.EC = jump;
	    // A background pixel with fewer channels lowers K, which bounds the K - J + 1 elements SH
	    // writes per pixel.
	    if (bkgnColor != null)
	    {
		    if (bkgnColor.ChannelCount <= K)
			    K = bkgnColor.ChannelCount;
	    }
	    this.FC = bkgnColor;
    }

    /// <summary>
    /// Overridable distance metric; Euclidean here.
    /// </summary>
    virtual public double TG(int x, int y)
    {
	   return Math.Sqrt(x * x + y * y);
    }
    /// <summary>
    /// Scales the offset by d on both axes to get the source offset.
    /// </summary>
    virtual public void UG(double d, int x, int y, out double x1, out double y1)
    {
	   x1 = x * d;
	   y1 = y * d;
    }
    /// <summary>
    /// Offset bounds of the square around AC, BC-1 each way.
    /// </summary>
    virtual public void VG(out int lc, out int rc, out int uc, out int dc)
    {
	   lc = -BC + 1; rc = BC - 1;
	   uc = -BC + 1; dc = BC - 1;
    }
    /// <summary>
    /// Clamps each bound so that AC plus the bound stays in [A, A+C) horizontally and [B, B+D)
    /// vertically. Returns false when the bounds cross, as with BC 0 (lc 1, rc -1).
    /// </summary>
    bool GetBounds(out int lc, out int rc, out int uc, out int dc)
    {
	   VG(out lc, out rc, out uc, out dc);
	   if (AC.Y + uc < B) uc = B - AC.Y;
	   else if (AC.Y + uc >= B + D) uc = B + D - AC.Y - 1;
	   if (AC.Y + dc < B) dc = B - AC.Y;
	   else if (AC.Y + dc >= B + D) dc = B + D - AC.Y - 1;
	   if (AC.X + lc < A) lc = A - AC.X;
	   else if (AC.X + lc >= A + C) lc = A + C - AC.X - 1;
	   if (AC.X + rc < A) rc = A - AC.X;
	   else if (AC.X + rc >= A + C) rc = A + C - AC.X - 1;
	   if (rc < lc || dc < uc) return false;
	   return true;
    }
    /// <summary>
    /// Only the pair matching the depth is set; 16- and 32-bit data are viewed as short and int.
    /// </summary>
    void GetChannelArrays(out byte[] chan1_u8, out  short[] chan2_s16, out int[] chan4_s32, 
        out byte[] Schan1_u8, out short[] Schan2_s16, out int[] Schan4_s32)
    {
	   chan1_u8 = null; chan2_s16 = null; chan4_s32 = null;
	   Schan1_u8 = null; Schan2_s16 = null; Schan4_s32 = null;

	   switch (Z.BitsPerChannel) 
	   {
	      case 8:
		     chan1_u8 = (byte[]) Z.A; Schan1_u8 = (byte[]) CC.A;
		     break;
	      case 16:
		     chan2_s16 = (short[]) Z.A; Schan2_s16 = (short[]) CC.A;
		     break;
	      case 32:
		     chan4_s32 = (int[]) Z.A; Schan4_s32 = (int[]) CC.A;
		     break;
	   }
    }
    int GetPointShift(int x, int y)
    {
	   return Z.S(y + AC.Y) + (x + AC.X) * I;
    }
    /// <summary>
    /// Linear interpolation in DC between floor(d) and the next entry, capped at the last entry. d
    /// 2.25 gives 0.75·DC[2] + 0.25·DC[3]. SH calls this only with d &lt; BC, so floor(d) stays
    /// inside the table.
    /// </summary>
    double InterpolateFactor(double d)
    {
	   int t = (int)d;
	   if (t < 0) t = 0;
	   int t1 = t + 1;
	   if (t1 >= BC) t1 = BC - 1;
	   double dt = d - t;
	   return DC[t] * (1 - dt) + DC[t1] * dt;
    }
    public void SH()
    {
	   int j, i, left_col, right_col, up_line, down_line;
        
	   if (!GetBounds(out left_col, out right_col, out up_line, out down_line)) 
	        return;
        
	   int width = right_col - left_col + 1;
	   int height = down_line - up_line + 1;
	   int b_width, b_height;
	   // With a background, the snapshot gains one extra column and one extra row filled with it,
	   // for samples past an image border.
	   if (FC != null)
	   {
		    b_width = width + 1; b_height = height + 1;
	   }
	   else
	   {
		    b_width = width; b_height = height;
	   }
        
	   int rightDist = Z.Width - AC.X - 1;			// distance to the right screen border in points
	   int bottomDist = Z.Height - AC.Y - 1;			// distance to the bottom screen border in points
        
	   CC = new SK(b_width, b_height, Z.ColorSpace, Z.ChannelDepths, true);
	   if (FC != null)
	   {
		   for (i = 0; i < b_width; i++)
			    CC.UpdatePixelFrom(i, b_height - 1, FC);
		   for (j = 0; j < b_height; j++)
			    CC.UpdatePixelFrom(b_width - 1, j, FC);
	   }
    
	   // The snapshot must be complete before the loop below starts overwriting Z.
	   for (j = up_line; j <= down_line; j++)
		   CC.UpdateRowFrom(0, j - up_line, Z.GetRowCopy(AC.X + left_col, AC.Y + j, width));
    
	   byte[] chan1_u8, Schan1_u8; int[] chan4_s32; short[] chan2_s16, Schan2_s16; int[] Schan4_s32;
    
	   GetChannelArrays(out chan1_u8, out chan2_s16, out chan4_s32, 
		  out Schan1_u8, out Schan2_s16, out Schan4_s32);
	   int bpc = Z.BitsPerChannel;
	   int src_shift = 0, dst_shift = 0, dst_row_shift = CC.P();
	
	   // D1..D2 inclusive covers K - J + 1 elements of each pixel.
	   int offsIncr = K - J;
	
	   bool issigned = Z.Signed;
    
	   for (j = up_line; j <= down_line; j++)
	   {
		   int point_shift = GetPointShift(left_col, j);
		   for (i = left_col; i <= right_col; i ++, point_shift += I)
		   {
				double dist = TG(i, j);
				if (dist < BC) 
				{
				    // (x1, y1) is the source offset from AC; src_shift and dst_shift take its
				    // truncated column and row, later moved into snapshot coordinates.
				    double distNew = InterpolateFactor(dist);
				    int D1 = point_shift;
				    int D2 = D1 + offsIncr;
				    double x1, y1;
					UG(distNew, i, j, out x1, out y1);
					 src_shift = (int)x1;
					 dst_shift = (int)y1;
					 // Truncation moves toward zero, so the second tap lies one step farther from
					 // AC. x1 = -2.3 reads columns -2 and -3 with weights 0.7 and 0.3 once the
					 // fraction is made positive.
					 int xJump = x1 < 0.0 ? src_shift - 1: src_shift + 1;
					 int yJump = y1 < 0.0 ? dst_shift - 1 : dst_shift + 1;
				     double x1Frac = (x1 - src_shift) ;
				     double y1Frac = (y1 - dst_shift);
						 
				    src_shift -= left_col; dst_shift -= up_line;

				    // With a background, an out-of-range sample goes to the background column or
				    // row if the region reaches the image border on that side, and otherwise to
				    // the nearest snapshot edge. Without a background it clamps to the edge.
				    if (FC != null)
				    {
					        if (src_shift < 0)
							    src_shift = left_col <= -AC.X ? b_width - 1 : 0;
					        else if (src_shift >= width)
							    src_shift = right_col >= rightDist ? b_width - 1 : width - 1;

					        if (dst_shift < 0)
							    dst_shift = up_line <= -AC.Y ? b_height - 1 : 0;
					        else if (dst_shift >= height)
							    dst_shift = down_line >= bottomDist ? b_height - 1 : height - 1;
				    }
				    else
				    {
					        if (src_shift < 0)
							    src_shift = 0;
					        else if (src_shift >= width)
							    src_shift = width - 1;

					        if (dst_shift < 0)
							    dst_shift = 0;
					        else if (dst_shift >= height)
							    dst_shift = height - 1;
				    }

				    if (EC)
				    {
					        if (x1Frac < 0)  x1Frac = -x1Frac;
					        if (y1Frac < 0) y1Frac = -y1Frac;
					        xJump -= left_col; yJump -= up_line;

					        if (FC != null)
					        {
						        if (xJump < 0)
							        xJump = left_col <= -AC.X ? b_width - 1 : 0;
						        else if (xJump >= width)
							        xJump = right_col >= rightDist ? b_width - 1 : width - 1;
						    }
					        else
					        {
						        if (xJump < 0)
							        xJump = 0;
						        else if (xJump >= width)
							        xJump = width - 1;
						    }
					        if (FC != null)
					        {
						        if (yJump < 0)
							        yJump = up_line <= -AC.Y ? b_height - 1 : 0;
						        else if (yJump >= height)
							        yJump = down_line >= bottomDist ? b_height - 1 : height - 1;
						    }
						    else
						    {
						        if (yJump < 0) 
						            yJump = 0; 
						        else if (yJump >= height)
			                        yJump = height - 1;
						    }
					        // Offsets of the four snapshot taps and their bilinear weights, which
					        // sum to 1.
					        int fRcHH = dst_shift * dst_row_shift;
					        int fRcL = yJump * dst_row_shift;
					        int hRcHH = fRcHH + src_shift * I;
					        int hRcL = fRcHH + xJump * I;
					        int t1RcHH = fRcL + src_shift * I;
					        int t1RcL = fRcL + xJump * I;
					        double ub1 = (1 - x1Frac) * (1 - y1Frac);
					        double ub2 = (x1Frac) * (1 - y1Frac);
					        double ub3 = (1 - x1Frac) * (y1Frac);
					        double ub4 = (x1Frac) * (y1Frac);
					        switch (bpc)
					        {
					            case 8:
						            while (D1 <= D2)
						                chan1_u8[D1++] = (byte)(Schan1_u8[hRcHH++] * ub1 + Schan1_u8[hRcL++] * ub2 + Schan1_u8[t1RcHH++] * ub3 + Schan1_u8[t1RcL++] * ub4);
						            break;
					            case 16:
						            // Unsigned 16-bit samples are read as ushort, so values above
						            // 32767 weigh in correctly.
						            if (issigned)
							            while (D1 <= D2)
							                chan2_s16[D1++] = (short)(Schan2_s16[hRcHH++] * ub1 + Schan2_s16[hRcL++] * ub2 + Schan2_s16[t1RcHH++] * ub3 + Schan2_s16[t1RcL++] * ub4);
						            else
							            while (D1 <= D2)
							                chan2_s16[D1++] = (short)((ushort)Schan2_s16[hRcHH++] * ub1 + (ushort)Schan2_s16[hRcL++] * ub2 + (ushort)Schan2_s16[t1RcHH++] * ub3 + (ushort)Schan2_s16[t1RcL++] * ub4);
						            break;
					            default:
						            while (D1 <= D2)
						                chan4_s32[D1++] = (int)(Schan4_s32[hRcHH++] * ub1 + Schan4_s32[hRcL++] * ub2 + Schan4_s32[t1RcHH++] * ub3 + Schan4_s32[t1RcL++] * ub4);
						            break;
					      }
				    }
				    else
				    {
					        // Nearest sampling copies the truncated tap directly.
					        int srcH = dst_shift * dst_row_shift + src_shift * I;
					        switch (bpc)
					        {
					            case 8:
						            while (D1 <= D2)
						                chan1_u8[D1++] = Schan1_u8[srcH++];
						            break;
					            case 16:
						            while (D1 <= D2)
						                chan2_s16[D1++] = Schan2_s16[srcH++];
						            break;
					            default:
						            while (D1 <= D2)
						                chan4_s32[D1++] = Schan4_s32[srcH++];
						            break;
					        }
				    }
				}
		   }
	   }
    }
}

/// <summary>
/// Fills DC from factor. Entry i is f(r)/r, where r = i/BC, f(r) = (1 - e^(-g·r)) / (1 - e^(-g))
/// and g = factor/2; the negative branch writes the same ratio with both parts negated. Since f(1)
/// = 1 the rim maps to itself, and a pixel at distance d samples from BC·f(d/BC). Factor 4 at r 0.5
/// gives f = 0.632/0.865 ≈ 0.731, so a pixel halfway out samples from 73% of the radius. Negative
/// factors sample from nearer the centre instead.
/// </summary>
internal class NVE : MVE
{
    protected float GC;

    public NVE(SK src, ImGearPoint point,  int radius, float factor, bool jump,
         ImGearPixel bkgnColor, int erosionLimit, int templateType, IImGearRectangle roi) : base(src, point, radius, jump, bkgnColor, erosionLimit, templateType, roi)
    {
	    this.GC = factor;

        int i;
	    double range = 1.0 / BC;

	    DC = new double[BC];
	    // DC[0] is 0, so below distance 1 the interpolation pulls toward AC.
	    if (BC > 0) DC[0] = 0.0;

	    // A factor near zero sets every other entry to 1, so pixels sample themselves.
	    if (GC * GC < 1e-12)
	    {
		    for(i= 1; i < BC; i++, range += 1.0/BC)
			    DC[i] = 1.0;
	    }
	    else if (GC < 0.0f)
	    {
		    double norming;
		    GC = GC / 2.0f;

		    norming = 1.0 / (Math.Exp(-GC) - 1);

		    for (i= 1, range = 1.0/BC; i < BC; i++, range += 1.0/BC)
			    DC[i] = (Math.Exp(-GC*range) - 1) * norming / range;
	    }
	    else
	    {
		    double normfac;
		    GC = GC / 2.0f;

		    normfac = 1 / (1 - Math.Exp(-GC));

		    for(i = 1, range = 1.0/BC; i < BC; i++, range += 1.0/BC)
			    DC[i] = (1.0 - Math.Exp(-GC*range)) * normfac / range;
	    }
     }
}

internal class OVE
{
    public OVE()
    {
    }

    /// <summary>
    /// The NVE constructor fills the table, then SH runs once. The returned DIB is the input
    /// object, modified in place.
    /// </summary>
    public static ImGearDIB A(ImGearDIB dib, ImGearPoint point, 
	    int radius, float factor, bool jump, ImGearPixel bkgnColor,
	    int erosionLimit, int templateType, IImGearRectangle roi)
    {
	    SK kdib = (SK) dib;
	    NVE filter = new NVE(kdib, point, radius, factor, jump, bkgnColor, 
		    erosionLimit, templateType, roi);
	    filter.SH();
	    return kdib;
    }
}

}// !namespace A
