using System;
using ImageGear.Core;
using ImageGear.Processing;



namespace A { internal class ML {
	//Call this function to rotate the image 90 degrees to left or right or 180 degrees.
	public static ImGearDIB B(ImGearDIB image, ImGearRotationValues rotation)
	{
		// A half turn is done in place as a horizontal plus a vertical flip, so the caller's image
		// is modified and returned; quarter turns return a new image.
		if(rotation==ImGearRotationValues.VALUE_180)
		{
			VK.A((SK)image, ImGearFlipModes.HORIZONTAL);
			VK.A((SK)image, ImGearFlipModes.VERTICAL);
			return image;
		}
		SK source=(SK)image;

		int ch, x, y;
		int width=source.Width;
		int height=source.Height;
		int channels=source.ChannelCount;
		int srcIndex, dstIndex;
		// The target has width and height swapped.
		SK target = new SK(height, width, source.ColorSpace, source.ChannelDepths, true);
		// Properties of the source are carried over to the new target before any pixels are
		// written.
		ImGearDIB.N(target, source);
		// Row stride of the target, in elements; rows may be padded, so stride can exceed
		// height*channels.
		int stride = target.P();
		for(y=0; y<height; y++)
		{
			int step;
			if(rotation==ImGearRotationValues.VALUE_90)
				{srcIndex=source.S(height-y-1); dstIndex=y*channels; step=stride;}
			else
				{srcIndex=source.S(y); dstIndex=stride*(width-1)+y*channels; step=-stride;}
			// Only 8, 16 and 32 bit channels are copied; any other depth leaves the target as
			// created.
			switch(source.BitsPerChannel)
			{
			case 8:
				{
				   byte[] srcBytes=(byte[])source.GetImage().Content;
				   byte[] dstBytes=(byte[])target.GetImage().Content;
				   for(x=0; x<width; x++)
					{for(ch=0; ch<channels; ch++) dstBytes[dstIndex+ch]=srcBytes[srcIndex++]; dstIndex+=step;}
				   break;
				}
			case 16:
				{
				   short[] srcShorts=(short[])source.GetImage().Content;
				   short[] dstShorts=(short[])target.GetImage().Content;
				   for(x=0; x<width; x++)
					{for(ch=0; ch<channels; ch++) dstShorts[dstIndex+ch]=srcShorts[srcIndex++]; dstIndex+=step;}
				   break;
				}
			case 32:
				{
				   int[] srcInts=(int[])source.GetImage().Content;
				   int[] dstInts=(int[])target.GetImage().Content;
				   for(x=0; x<width; x++)
					{for(ch=0; ch<channels; ch++) dstInts[dstIndex+ch]=srcInts[srcIndex++]; dstIndex+=step;}
				   break;
				}
			}
		}
		return target;
	}
	// Rotation without interpolation: each destination pixel takes the nearest source pixel.
	// cosine and sine are fixed point values with 13 fractional bits.
	public static void C(SK source, SK target, Array background, int cosine, int sine)
	{
		// size of source image
		int srcWidth=source.Width;
		int srcHeight=source.Height;
		// size of destination image
		int dstWidth=target.Width;
		int dstHeight=target.Height;
		// Origins are the source centre in fixed point (8192 = 1.0) plus 4096 so that the later
		// >>13 rounds instead of truncating. Example: width 5 gives 2*8192+4096, which maps to
		// pixel 2 until the next step.
		int originX=(srcWidth-1)*8192/2+4096, originY=(srcHeight-1)*8192/2+4096, channels=source.ChannelCount, bits=source.BitsPerChannel;
		//starting iteration & end of iteration.
		int halfWidth=dstWidth/2, lastY=dstHeight-1-dstHeight/2, lastX=dstWidth-1-halfWidth;
		//loop counters for destination columns, rows and channels.
		int x, y, ch;
		int dstStride=target.P(); // real buffer row size
		int srcStride=source.P(); // real buffer row size
		// typed views of the source, destination and background buffers
		byte[] srcBytes=null, dstBytes=null, bgBytes=null;
		short[] srcShorts=null, dstShorts=null, bgShorts=null;
		int[] srcInts=null, dstInts=null, bgInts=null;
		int dst, srcX, srcY; bool outside;
		int px, py, src;
		// Only the views matching the channel depth are used.
		switch(bits)
		{
		   case 8:
			srcBytes=(byte[])source.A;
			dstBytes=(byte[])target.A;
			bgBytes=(byte[])background;
			break;
		   case 16:
			srcShorts=(short[])source.A;
			dstShorts=(short[])target.A;
			bgShorts=(short[])background;
			break;
		  case 32:
			srcInts=(int[])source.A;
			dstInts=(int[])target.A;
			bgInts=(int[])background;
			break;
		}
		// Even source sizes have their centre between two pixels, so the origin is moved half a
		// rotated step to stay on that centre.
		if((srcWidth&1)!=1)
			originX+=cosine/2-sine/2;
		if((srcHeight&1)!=1)
			originY+=cosine/2+sine/2;
		for (y=-dstHeight/2; y<=lastY; y++)
		{
			// dst starts one element before the row because the copy loops pre-increment it.
			dst=(y+dstHeight/2)*dstStride-1;
			// Source position of the leftmost destination pixel in this row: rotate (-halfWidth,
			// y) and add the origin. Each column then adds (cosine, sine).
			srcX=-halfWidth*cosine-sine*y+originX;
			srcY=-halfWidth*sine+cosine*y+originY;
			for (x=-halfWidth-1; ++x<=lastX; )
			{
				outside=true;
				// The shift is arithmetic, so negative positions give negative px and py and are
				// treated as outside.
				if ((px=srcX>>13)>=0 && px<srcWidth && (py=srcY>>13)>=0 && py<srcHeight)
				{
					outside=false;
					// src also starts one element early for the pre-increment in the copy loop.
					src=srcStride*py+px*channels-1;
					switch(bits)
					{
					case 8:
						for(ch=0; ch<channels; ch++)
							dstBytes[dst=dst+1]=srcBytes[src=src+1];
						break;
					case 16:
						for(ch=0; ch<channels; ch++)
							dstShorts[dst=dst+1]=srcShorts[src=src+1];
						break;
					case 32:
						for(ch=0; ch<channels; ch++)
							dstInts[dst=dst+1]=srcInts[src=src+1];
						break;
					}
				}
				if (outside)
				{
					switch(bits)
					{
					case 8:
						for(ch=0; ch<channels; ch++)
							dstBytes[dst=dst+1]=bgBytes[ch];
						break;
					case 16:
						for(ch=0; ch<channels; ch++)
							dstShorts[dst=dst+1]=bgShorts[ch];
						break;
					case 32:
						for(ch=0; ch<channels; ch++)
							dstInts[dst=dst+1]=bgInts[ch];
						break;
					}
				}
				srcX+=cosine; srcY+=sine;
			}
		}
	}
	// Rotation with bilinear interpolation.
	// cosine and sine are fixed point values with 13 fractional bits.
	public static void D(SK source, SK target, Array background, int cosine, int sine)
	{
		int srcWidth=source.Width; // size of source image
		int srcHeight=source.Height;
		int dstWidth=target.Width; // size of destination image
		int dstHeight=target.Height;
		// No +4096 rounding term here, unlike nearest sampling: the fraction is kept and used as a
		// weight.
		int originX=(srcWidth-1)*8192/2, originY=(srcHeight-1)*8192/2;
		int channels=source.ChannelCount, bits=source.BitsPerChannel;
		//starting iteration & end of iteration.
		int halfWidth=dstWidth/2, lastY=dstHeight-1-dstHeight/2, lastX=dstWidth-1-halfWidth;
		//loop counters for destination columns, rows and channels.
		int x, y, ch;
		// stepsize of destination and source image row
		int dstStride=target.P(), srcStride=source.P();
		// typed views of the source, destination and background buffers
		byte[] srcBytes=null, dstBytes=null, bgBytes=null;
		short[] srcShorts=null, dstShorts=null, bgShorts=null;
		int[] srcInts=null, dstInts=null, bgInts=null;
		int startX, startY;
		bool isSigned;
		int dst, srcX, srcY, x0, y0, fracX, fracY, x1, y1, p00, p10, p01, p11, w00, w10, w01, w11;
		byte[] b00, b10, b01, b11;
		short[] s00, s10, s01, s11;
		int[] i00, i10, i01, i11;
		double d00, d10, d01, d11;

		// Only the views matching the channel depth are used.
		switch(bits)
		{
		   case 8:
			srcBytes=(byte[])source.A;
			dstBytes=(byte[])target.A;
			bgBytes=(byte[])background;
			break;
		   case 16:
			srcShorts=(short[])source.A;
			dstShorts=(short[])target.A;
			bgShorts=(short[])background;
			break;
		  case 32:
			srcInts=(int[])source.A;
			dstInts=(int[])target.A;
			bgInts=(int[])background;
			break;
		}
		// source position of the first destination pixel of row 0
		startX=-halfWidth*cosine+originX;
		startY=-halfWidth*sine+originY;
		if((srcWidth&1)!=1)
			startX+=cosine/2-sine/2;
		if((srcHeight&1)!=1)
			startY+=cosine/2+sine/2;

		isSigned=source.Signed;
		for (y=-dstHeight/2; y<=lastY; y++)
		{
			dst=(y+dstHeight/2)*dstStride;
			srcX=startX-sine*y;
			srcY=startY+cosine*y;
			for (x=-halfWidth-1; ++x<=lastX; srcX+=cosine, srcY+=sine)
			{
				// Masking with -8192 clears the 13 fractional bits, leaving the integer part
				// floored toward negative infinity, so fracX is always 0..8191.
				x0=srcX&-8192;
				y0=srcY&-8192;
				fracX=srcX-x0;
				fracY=srcY-y0;
				x0>>=13;
				y0>>=13;
				// Because of the floor above fracX is never negative, so x1 is always x0+1 in
				// practice.
				if(fracX<0) {x1=x0-1; fracX=-fracX;} else x1=x0+1;
				if(fracY<0) {y1=y0-1; fracY=-fracY;} else y1=y0+1;
				// offsets of the four neighbours, -1 where they lie outside
				// the source image; the background colour is used there.
				p00=-1; p10=-1;
				p01=-1; p11=-1;
				if(y0>=0 && y0<srcHeight)
				{
					if(x0>=0 && x0<srcWidth)
						p00=y0*srcStride+x0*channels;
					if(x1>=0 && x1<srcWidth)
						p10=y0*srcStride+x1*channels;
				}
				if(y1>=0 && y1<srcHeight)
				{
					if(x0>=0 && x0<srcWidth)
						p01=y1*srcStride+x0*channels;
					if(x1>=0 && x1<srcWidth)
						p11=y1*srcStride+x1*channels;
				}
				// The four weights sum to about 8192; each product of two 13 bit fractions fits
				// easily in an int before the shift.
				w00=((8192-fracX)*(8192-fracY))>>13;
				w10=(fracX*(8192-fracY))>>13;
				w01=((8192-fracX)*fracY)>>13;
				w11=(fracX*fracY)>>13;
				switch(bits)
				{
				case 8:
					// A neighbour outside the image reads from the background array starting at 0,
					// so edge pixels blend toward the background colour.
					if(p00<0) {b00=bgBytes; p00=0;} else b00=srcBytes;
					if(p10<0) {b10=bgBytes; p10=0;} else b10=srcBytes;
					if(p01<0) {b01=bgBytes; p01=0;} else b01=srcBytes;
					if(p11<0) {b11=bgBytes; p11=0;} else b11=srcBytes;
					for(ch=0; ch<channels; ch++)
						dstBytes[dst++]=(byte)((b00[p00++]*w00+b10[p10++]*w10+b01[p01++]*w01+b11[p11++]*w11)>>13);
					break;
				case 16:
					if(p00<0) {s00=bgShorts; p00=0;} else s00=srcShorts;
					if(p10<0) {s10=bgShorts; p10=0;} else s10=srcShorts;
					if(p01<0) {s01=bgShorts; p01=0;} else s01=srcShorts;
					if(p11<0) {s11=bgShorts; p11=0;} else s11=srcShorts;
					for(ch=0; ch<channels; ch++)
					{
						if(isSigned)
							dstShorts[dst++]=(short)((s00[p00++]*w00+s10[p10++]*w10+s01[p01++]*w01+s11[p11++]*w11)>>13);
						else
							dstShorts[dst++]=(short)(((ushort)s00[p00++]*w00+(ushort)s10[p10++]*w10+(ushort)s01[p01++]*w01+(ushort)s11[p11++]*w11)>>13);
					}
					break;
				case 32:
					if(p00<0) {i00=bgInts; p00=0;} else i00=srcInts;
					if(p10<0) {i10=bgInts; p10=0;} else i10=srcInts;
					if(p01<0) {i01=bgInts; p01=0;} else i01=srcInts;
					if(p11<0) {i11=bgInts; p11=0;} else i11=srcInts;
					// 32 bit channels are blended in double because the integer weighted sum would
					// overflow.
					d00=(double)w00/8192;
					d10=(double)w10/8192;
					d01=(double)w01/8192;
					d11=(double)w11/8192;
					for(ch=0; ch<channels; ch++)
					{
						if(isSigned)
							dstInts[dst++]=(int)(i00[p00++]*d00+i10[p10++]*d10+i01[p01++]*d01+i11[p11++]*d11);
						else
							dstInts[dst++]=(int)((uint)i00[p00++]*d00+(uint)i10[p10++]*d10+(uint)i01[p01++]*d01+(uint)i11[p11++]*d11);
					}
					break;
				}
			}
		}
	}
	// Rotation with cubic (smooth step) interpolation between the four neighbours.
	public static void E(SK source, SK target, Array background, double cosine, double sine)
	{
		int srcWidth=source.Width; // size of source image
		int srcHeight=source.Height;
		int dstWidth=target.Width; // size of destination image
		int dstHeight=target.Height;
		// Origin here is in whole pixels, as cosine and sine are plain doubles, not fixed point.
		int originX=(srcWidth-1)/2, originY=(srcHeight-1)/2, channels=source.ChannelCount, bits=source.BitsPerChannel;
		//starting iteration & end of iteration.
		int halfWidth=dstWidth/2, lastY=dstHeight-1-dstHeight/2, lastX=dstWidth-1-halfWidth;
		//loop counters for destination columns, rows and channels.
		int x, y, ch;
		// stepsize of destination and source image row
		int dstStride=target.P(), srcStride=source.P();
		// typed views of the source, destination and background buffers
		byte[] srcBytes=null, dstBytes=null, bgBytes=null;
		short[] srcShorts=null, dstShorts=null, bgShorts=null;
		int[] srcInts=null, dstInts=null, bgInts=null;
		double startX, startY;
		bool isSigned;
		int dst;
		double srcX, srcY;
		int x0, y0;
		double fracX, fracY;
		int x1, y1, p00, p10, p01, p11;
		double weightX, weightY, top, bottom;
		byte[] b00, b10, b01, b11;
		short[] s00, s10, s01, s11;
		int[] i00, i10, i01, i11;

		// Only the views matching the channel depth are used.
		switch(bits)
		{
		   case 8:
			srcBytes=(byte[])source.A;
			dstBytes=(byte[])target.A;
			bgBytes=(byte[])background;
			break;
		   case 16:
			srcShorts=(short[])source.A;
			dstShorts=(short[])target.A;
			bgShorts=(short[])background;
			break;
		  case 32:
			srcInts=(int[])source.A;
			dstInts=(int[])target.A;
			bgInts=(int[])background;
			break;
		}

		// source position of the first destination pixel of row 0
		startX=-halfWidth*cosine+originX;
		startY=-halfWidth*sine+originY;
		if((srcWidth&1)!=1)
			startX+=.5+cosine/2-sine/2;
		if((srcHeight&1)!=1)
			startY+=.5+cosine/2+sine/2;
		isSigned=source.Signed;
		for (y=-dstHeight/2; y<=lastY; y++)
		{
			dst=(y+dstHeight/2)*dstStride;
			srcX=startX-sine*y;
			srcY=startY+cosine*y;
			for (x=-halfWidth-1; ++x<=lastX; srcX+=cosine, srcY+=sine)
			{
				// Casting to int truncates toward zero, so for negative positions fracX is
				// negative and the neighbour is taken on the lower side with the fraction made
				// positive.
				x0=(int)srcX;
				y0=(int)srcY;
				fracX=srcX-x0;
				fracY=srcY-y0;
				if(fracX<0) {x1=x0-1; fracX=-fracX;} else x1=x0+1;
				if(fracY<0) {y1=y0-1; fracY=-fracY;} else y1=y0+1;
				// offsets of the four neighbours, -1 where they lie outside
				// the source image; the background colour is used there.
				p00=p10=p01=p11=-1;
				if(y0>=0 && y0<srcHeight)
				{
					if(x0>=0 && x0<srcWidth)
						p00=y0*srcStride+x0*channels;
					if(x1>=0 && x1<srcWidth)
						p10=y0*srcStride+x1*channels;
				}
				if(y1>=0 && y1<srcHeight)
				{
					if(x0>=0 && x0<srcWidth)
						p01=y1*srcStride+x0*channels;
					if(x1>=0 && x1<srcWidth)
						p11=y1*srcStride+x1*channels;
				}
				// weightX = f*f*(2f-3) runs from 0 at f=0 to -1 at f=1, so top = a-(b-a)*weightX
				// equals a+(b-a)*smoothstep(f). Example: f=0.5 gives -0.5 and the midpoint.
				weightX=fracX*fracX*(2*fracX-3);
				weightY=fracY*fracY*(2*fracY-3);
				switch(bits)
				{
				case 8:
					if(p00<0) {b00=bgBytes; p00=0;} else b00=srcBytes;
					if(p10<0) {b10=bgBytes; p10=0;} else b10=srcBytes;
					if(p01<0) {b01=bgBytes; p01=0;} else b01=srcBytes;
					if(p11<0) {b11=bgBytes; p11=0;} else b11=srcBytes;
					for(ch=0; ch<channels; ch++)
					{
						top=b00[p00]-(b10[p10]-b00[p00])*weightX;
						bottom=b01[p01]-(b11[p11]-b01[p01])*weightX;
						dstBytes[dst]=(byte)(top-(bottom-top)*weightY);
						dst++; p00++; p10++; p01++; p11++;
					}
					break;
				case 16:
					if(p00<0) {s00=bgShorts; p00=0;} else s00=srcShorts;
					if(p10<0) {s10=bgShorts; p10=0;} else s10=srcShorts;
					if(p01<0) {s01=bgShorts; p01=0;} else s01=srcShorts;
					if(p11<0) {s11=bgShorts; p11=0;} else s11=srcShorts;
					for(ch=0; ch<channels; ch++)
					{
						if(isSigned) {
							top=s00[p00]-(s10[p10]-s00[p00])*weightX;
							bottom=s01[p01]-(s11[p11]-s01[p01])*weightX;
						}
						else {
							top=(ushort)s00[p00]-((ushort)s10[p10]-(ushort)s00[p00])*weightX;
							bottom=(ushort)s01[p01]-((ushort)s11[p11]-(ushort)s01[p01])*weightX;
						}
						dstShorts[dst]=(short)(top-(bottom-top)*weightY);
						dst++; p00++; p10++; p01++; p11++;
					}
					break;
				case 32:
					if(p00<0) {i00=bgInts; p00=0;} else i00=srcInts;
					if(p10<0) {i10=bgInts; p10=0;} else i10=srcInts;
					if(p01<0) {i01=bgInts; p01=0;} else i01=srcInts;
					if(p11<0) {i11=bgInts; p11=0;} else i11=srcInts;
					for(ch=0; ch<channels; ch++)
					{
						if(isSigned) {
							top=i00[p00]-((double)i10[p10]-i00[p00])*weightX;
							bottom=i01[p01]-((double)i11[p11]-i01[p01])*weightX;
						}
						else {
							top=(uint)i00[p00]-((double)(uint)i10[p10]-(uint)i00[p00])*weightX;
							bottom=(uint)i01[p01]-((double)(uint)i11[p11]-(uint)i01[p01])*weightX;
						}
						dstInts[dst]=(int)(top-(bottom-top)*weightY);
						dst++; p00++; p10++; p01++; p11++;
					}
					break;
				}
			}
		}

	}
	// implement rotation by angle (degrees) with the given background color,
	// using specified interpolation method
	public static ImGearDIB F(ImGearDIB image, double angle, ImGearRotationModes mode, ImGearPixel background, ImGearInterpolations interpolation)
	{
		SK source=(SK)image;

		SK target;
		int width=source.Width; // width of the source image
		int height=source.Height; // height of the source image
		// The angle comes in degrees; sin is negated so the sampling loops map each destination
		// pixel back into the source.
		angle*=Math.PI/180;
		int newWidth, newHeight; // width and height of the destination image
		double cos=Math.Cos(angle);
		double sin=-Math.Sin(angle);
		int halfWidth=width/2, halfHeight=height/2;
		int channels=source.ChannelCount;
		int bits=source.BitsPerChannel;
		int x, y, i;
		int minX, minY, maxX, maxY;
		Corner[] corners;
		double rx, ry;

		// DEST_FULL keeps the original canvas size; any other mode grows the canvas to the
		// bounding box of the rotated corners.
		if(mode==ImGearRotationModes.DEST_FULL)
		{
			newWidth=width; newHeight=height;
		}
		else
		{
			minX=width; minY=height;
			maxX=-width; maxY=-height;
			corners=new Corner[4];
			corners[0].X=-halfWidth; corners[0].Y=-halfHeight;
			corners[1].X=-halfWidth; corners[1].Y=height-1-halfHeight;
			corners[2].X=width-1-halfWidth; corners[2].Y=height-1-halfHeight;
			corners[3].X=width-1-halfWidth; corners[3].Y=-halfHeight;
			for(i=0; i<4; i++)
				{
					x=corners[i].X;
					y=corners[i].Y;
					rx=cos*x+sin*y;
					ry=-sin*x+cos*y;
					// Rounding half away from zero before the int cast, which otherwise truncates
					// toward zero.
					if(rx<0) rx-=.5; else rx+=.5;
					if(ry<0) ry-=.5; else ry+=.5;
					corners[i].X=(int)rx;
					corners[i].Y=(int)ry;
				}
			for(i=0; i<4; i++)
			{
					if(minX>corners[i].X) minX=corners[i].X;
					if(maxX<corners[i].X) maxX=corners[i].X;
					if(minY>corners[i].Y) minY=corners[i].Y;
					if(maxY<corners[i].Y) maxY=corners[i].Y;
			}
			// The +1 turns the inclusive corner range into a pixel count. Example: corners from -3
			// to 3 give width 7.
			newWidth=maxX-minX+1;
			newHeight=maxY-minY+1;
		}
		target=new SK(newWidth, newHeight, source.ColorSpace, source.ChannelDepths, true);
		ImGearDIB.N(target, source);

		byte[] bgBytes=null;
		short[] bgShorts=null;
		int[] bgInts=null;
		Array fill=null;
		int cosFixed, sinFixed;
		// Only the colour family bits are compared, so any CMYK variant matches.
		bool isCmyk=(source.ColorSpace.Value&ImGearColorSpaceIDs.ColorMask)==ImGearColorSpaceIDs.CMYK;
		switch(bits)
		{
		   case 8:
			bgBytes=new byte[channels];
			if(background!=null)
			{
				for(i=0; i<channels; i++)
					bgBytes[i]=(byte)background[i];
			}
			else if(isCmyk)
				bgBytes[3]=Byte.MaxValue;
			fill=bgBytes;
			break;
		  case 16:
			bgShorts=new short[channels];
			if(background!=null)
			{
				for(i=0; i<channels; i++)
					bgShorts[i]=(short)background[i];
			}
			fill=bgShorts;
			break;
		  case 32:
			bgInts=new int[channels];
			if(background!=null)
			{
				for(i=0; i<channels; i++)
					bgInts[i]=background[i];
			}
			fill=bgInts;
			break;
		}

		// Converting to 13 bit fixed point with rounding away from zero keeps cosFixed and
		// sinFixed symmetric for positive and negative angles.
		if(cos>=0)
			cosFixed=(int)(cos*8192+0.5);
		else
			cosFixed=(int)(cos*8192-.5);
		if(sin>=0)
			sinFixed=(int)(sin*8192+0.5);
		else
			sinFixed=(int)(sin*8192-.5);
		// An interpolation not listed here leaves the target unfilled but still returns it.
		if(interpolation==ImGearInterpolations.NONE)
			ML.C(source, target, fill, cosFixed, sinFixed);
		else if(interpolation==ImGearInterpolations.BILINEAR)
			ML.D(source, target, fill, cosFixed, sinFixed);
		else if(interpolation==ImGearInterpolations.BICUBIC)
			ML.E(source, target, fill, cos, sin);
		return target;
	}
		

	private struct Corner
	{
		public int X, Y;
	};
}}
