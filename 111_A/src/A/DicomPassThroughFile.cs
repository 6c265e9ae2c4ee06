/*
 * Presents chosen byte ranges of another file as one contiguous file that can be read, while
 * writes have no effect. Each segment pair gives a start offset in the base file and a byte count.
 * The segments are laid end to end in list order, so the virtual length is the sum of the counts.
 * Seeking only moves a virtual position. Every read maps that position to a base-file offset with
 * MapPosition, seeks the base file there and reads, splitting a read that spans segments.
 */
using UU = A.FH;
using QCB = A.EZ;
using System;
using System.IO;
using System.Collections.Generic;
using ImageGear.Formats.DICOM;

namespace A
{
    internal class DicomPassThroughFile: UU
    {
        #region Attributes //--------------------------------------------------------

        private readonly UU baseFile;    //The following DICOM file
	
	    /// <summary>
	    /// Key is the segment's start offset in the base file and value is its length in bytes.
	    /// List order sets where each segment sits in the virtual file.
	    /// </summary>
	    private readonly System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<long, int>> segments; 	// position:delta
	
	    private readonly int totalSize;		// total size of this file
    	
	    /// <summary>
	    /// Virtual offset, starting at 0. Neither PB nor SB checks it against totalSize.
	    /// </summary>
	    private long position;			// virtual position in this file
    	
        #endregion
	
        #region Constructor //-------------------------------------------------------

        // Constructor
        public DicomPassThroughFile(System.Collections.Generic.IList<System.Collections.Generic.KeyValuePair<long, int>> segmentList, UU file)
            : base(file.FC)
	    {
		    baseFile = file;
		    segments = segmentList;
		    position = 0;
		    totalSize = 0;
		    foreach(KeyValuePair<long, int> pair in segments)
		    {
			    totalSize += pair.Value;
		    }
	    }

        #endregion
	
	    #region Methods //-----------------------------------------------------------
	
        // OPEN, CLOSE, OPENSTREAM, OPENEMPTY, OPENSTREAMEMPTY
        internal override void NB()
	    {}

        // GETSTREAM
        public override System.IO.Stream OB
	    {
		    get
		    {
			    return baseFile.OB;
		    }
	    }


        // TELL
        public override long PB
	    {
		    get
		    {
			    return position;
		    }
		    set
		    {
			    position = value;
		    }
	    }

        // GETLENGTH
        public override long QB
	    {
		    get
		    {
			    return totalSize;
		    }
		    set
		    {
		    }
	    }

        // CHECKLENGTH
        public override bool RB(long length)
	    {
		    return totalSize >= length;
	    }

        // SEEK
        public override long SB(long offset, QCB origin)
        {
		    switch (origin)
		    {
		    case QCB.B:		// from current position
			    position += offset;
			    break;
    			
		    case QCB.A:		// from start
			    position = offset;
			    break;
    			
		    case QCB.C:		// from end
			    // The end is taken as totalSize. For example, offset -4 on 30 virtual bytes gives
			    // position 26.
			    position = this.QB + offset;
			    break;
		    }

		    return position;
	    }

        // FLUSH
        public override void TB()
	    {
		    baseFile.TB();		// delegate
	    }

        // READBYTE
        public override byte UB()
	    {
            int available;
		    long rPos = MapPosition(out available);
		    baseFile.SB(rPos, QCB.A);
		    int rValue = baseFile.UB();
		    position ++;
		    return (byte) rValue;
	    }

        public override void VB(byte[] buffer, int offset, int count)
	    {
		    this.WB(buffer, offset, count);
	    }

        public override int WB(byte[] buffer, int offset, int count)
        {
		    int rReadBytes = 0;
		    while (count > 0)
		    {
                int available;
			    // Each pass reads no further than the end of the current segment, then loops to
			    // map the next virtual position into the following segment.
			    long rOrigPos = MapPosition(out available);
			    baseFile.SB(rOrigPos,QCB.A);
			    // read as much as we can
			    int LReadBytes = Math.Min(available, count);
			    // available is 0 once position passes totalSize, which ends the loop, so the
			    // returned count can be less than count.
			    if (LReadBytes <= 0)
				    break;
			    baseFile.VB(buffer,offset,LReadBytes);
			    // advance positions
			    position += LReadBytes;
			    rReadBytes += LReadBytes;
			    offset += LReadBytes;
			    count -= LReadBytes;
		    }
		    return rReadBytes;
	    }

        public override void XB(byte[] buffer, int offset, int count)
        {}

        // Maps the virtual position to the position in the underlying file
        private long MapPosition(out int available)
	    {
		    long rVirtPos = 0;
		    available = 0;

            // Worked example with segments (100,10) and (300,20), for position 15. The first
            // segment covers virtual 0–9 and is skipped. The second covers 10–29, so origStart is
            // 300 + 15 − 10 = 305 and available is 320 − 305 = 15.
            foreach (KeyValuePair<long, int> pair in segments)
		    {
			    if ( position < rVirtPos  + pair.Value ) 
			    {
				    long origStart = pair.Key + position - rVirtPos;
				    available = (int)((pair.Key + pair.Value) - origStart); 
				    return origStart;
			    }
    			
			    rVirtPos += pair.Value;
		    }

		    return 0;
	    }
    	
        #endregion
    }
}
