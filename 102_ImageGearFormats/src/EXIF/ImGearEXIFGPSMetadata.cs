/*
 * Exposes the GPS group of EXIF metadata as typed properties over the ImGearMetadataTree node held
 * by the base class. Numeric, byte-array and free-text tags pass straight to the node's typed
 * getters and setters. The latitude, longitude, speed, direction, distance, status and
 * measure-mode tags are stored as strings and go through private helpers. An object-returning
 * parser reads the first character case-insensitively, a nullable wrapper unboxes its result, and
 * a nullable overload boxes a value before a writer maps it to a one-character code. Setters pass
 * ImGearMetadataFormats.EXIFGPS with the tag ID, while getters pass only the tag ID, and
 * unrecognised string codes read back as null.
 */
namespace ImageGear.Formats.EXIF
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using ImageGear.Core;
  using ImageGear.Formats;

  /// <summary>
  /// Contains EXIF GPS metadata tags support. 
  /// </summary>
  [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
  public class ImGearEXIFGPSMetadata : ImGearFormatMetadata
  {
    /// <summary>
    /// Internal constructor.
    /// </summary>
    /// <param name="node">Metadata node.</param>
    internal ImGearEXIFGPSMetadata(ImGearMetadataTree node)
      : base(node)
    {
    }

    /// <summary>
    /// Initializes a new instance of the ImGearEXIFGPSMetadata class.
    /// </summary>
    public ImGearEXIFGPSMetadata()
      : base(new ImGearMetadataTree(ImGearMetadataFormats.EXIFGPS, Convert.ToInt32(ImGearEXIFGPSTagIDs.GPSStart)))
    {
    }

    /// <summary>
    /// Shared gate for every string parser below. It returns false for null or an empty string, so
    /// no parser ever indexes upperCaseValue[0] on a string with no characters. A string of only
    /// whitespace passes here and then falls into each parser's default case, giving null.
    /// </summary>
    private bool IsReferenceStringValid(string value)
    {
      if (value == null)
        return false;
      else if (value.Length < 1)
        return false;
      
      return true;
    }    

    /// <summary>
    /// Parses a latitude reference from its first character only, after upper-casing. "N", "n" and
    /// "North" all give North, "s" gives South, and anything else, including null or empty input,
    /// gives null. The result is a boxed enum typed as object so that null can mean no match;
    /// ConvertStringToLatitudeReferenceObject unboxes it.
    /// </summary>
    private object ConvertStringToLatitudeReference(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch(upperCaseValue[0]) 
      {             
        case 'N': 
          return ImGearEXIFGPSLatitudeReference.North; 
         
        case 'S': 
          return ImGearEXIFGPSLatitudeReference.South; 
             
        default: 
          return null;               
      } 
    } 
     
    /// <summary>
    /// Same scheme for longitude: 'E' gives East, 'W' gives West, and any other first character or
    /// invalid string gives null. For example, "west" upper-cases to "WEST", whose first character
    /// 'W' selects West.
    /// </summary>
    private object ConvertStringToLongitudeReference(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch(upperCaseValue[0]) 
      {             
        case 'E': 
          return ImGearEXIFGPSLongitudeReference.East; 
             
        case 'W': 
          return ImGearEXIFGPSLongitudeReference.West; 
             
        default: 
          return null;               
      } 
    } 
     
    /// <summary>
    /// Three-way speed parser: 'K' gives KiloMeterPerHour, 'M' gives MilesPerHour and 'N' gives
    /// Knots. ConvertSpeedReferenceToString writes the same letters back, so a value set through
    /// SpeedReference reads back unchanged. A stored "n" also reads as Knots but is written as "N"
    /// on the next set.
    /// </summary>
    private object ConvertStringToSpeedReference(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch(upperCaseValue[0]) 
      {             
        case 'K': 
          return ImGearEXIFGPSSpeedReference.KiloMeterPerHour; 
         
        case 'M': 
          return ImGearEXIFGPSSpeedReference.MilesPerHour; 
             
        case 'N': 
          return ImGearEXIFGPSSpeedReference.Knots; 
             
        default: 
          return null;               
      } 
    } 
     
    /// <summary>
    /// Direction parser shared by TrackReference, ImgDirectionReference and DestBearingReference.
    /// 'T' gives Tru, 'M' gives Mag, and every other first character gives null.
    /// </summary>
    private object ConvertStringToDirectionReference(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch (upperCaseValue[0]) 
      {             
        case 'T': 
          return ImGearEXIFGPSDirectionReference.Tru; 
         
        case 'M': 
          return ImGearEXIFGPSDirectionReference.Mag; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Distance parser, used only by DestDistanceReference. It takes the same letters as the speed
    /// parser ('K', 'M', 'N') but returns ImGearEXIFGPSDistanceReference members, so the two
    /// parsers are not interchangeable.
    /// </summary>
    private object ConvertStringToDistanceReference(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch (upperCaseValue[0]) 
      {             
        case 'K': 
          return ImGearEXIFGPSDistanceReference.KiloMeter; 
         
        case 'M': 
          return ImGearEXIFGPSDistanceReference.MilesPerHour; 
             
        case 'N': 
          return ImGearEXIFGPSDistanceReference.Knots; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Status parser: 'A' maps to Measurement and 'V' to Invalidity. Only the first character is
    /// inspected, so "AV" is read as Measurement.
    /// </summary>
    private object ConvertStringToStatus(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch (upperCaseValue[0]) 
      {             
        case 'A': 
          return ImGearEXIFGPSStatus.Measurement; 
         
        case 'V': 
          return ImGearEXIFGPSStatus.Invalidity; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Measure-mode codes are digits, so upper-casing leaves them unchanged. '2' gives
    /// TwoDimension, '3' gives Dimension, and any other character gives null.
    /// </summary>
    private object ConvertStringToMeasureMode(string value) 
    { 
      if (!this.IsReferenceStringValid(value)) 
        return null;     
      string upperCaseValue = value.ToUpper(); 
      switch (upperCaseValue[0]) 
      {             
        case '2': 
          return ImGearEXIFGPSMeasureMode.TwoDimension; 
         
        case '3': 
          return ImGearEXIFGPSMeasureMode.Dimension; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Writer for a boxed latitude reference. The unboxing cast requires the object to be null or a
    /// boxed ImGearEXIFGPSLatitudeReference; any other boxed type throws InvalidCastException.
    /// North writes "N", South writes "S", and any other enum value writes null.
    /// </summary>
    private string ConvertLatitudeReferenceToString(object Latitude)
    { 
      if (Latitude == null) 
        return null;     
      switch ((ImGearEXIFGPSLatitudeReference)Latitude) 
      {             
        case ImGearEXIFGPSLatitudeReference.North: 
          return "N"; 
         
        case ImGearEXIFGPSLatitudeReference.South: 
          return "S"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Inverse of ConvertStringToLongitudeReference: East writes "E", West writes "W", and null or
    /// any other value writes null.
    /// </summary>
    private string ConvertLongitudeReferenceToString(object Longitude)
    { 
      if (Longitude == null) 
        return null;     
      switch ((ImGearEXIFGPSLongitudeReference)Longitude) 
      {             
        case ImGearEXIFGPSLongitudeReference.East: 
          return "E"; 
         
        case ImGearEXIFGPSLongitudeReference.West: 
          return "W"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Speed writer using the parser's letters K, M and N, so setting and then getting
    /// SpeedReference is a round trip for all three members.
    /// </summary>
    private string ConvertSpeedReferenceToString(object SpeedReference)
    { 
      if (SpeedReference == null) 
        return null;     
      switch ((ImGearEXIFGPSSpeedReference)SpeedReference) 
      {             
        case ImGearEXIFGPSSpeedReference.KiloMeterPerHour: 
          return "K"; 
         
        case ImGearEXIFGPSSpeedReference.MilesPerHour: 
          return "M"; 
             
        case ImGearEXIFGPSSpeedReference.Knots: 
          return "N"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Direction writer. The cases appear in a different order from the parser, but the mapping is
    /// the same: Mag writes "M" and Tru writes "T".
    /// </summary>
    private string ConvertDirectionReferenceToString(object DirectionReferenceObject)
    { 
      if (DirectionReferenceObject == null) 
        return null;     
      switch ((ImGearEXIFGPSDirectionReference)DirectionReferenceObject) 
      {             
        case ImGearEXIFGPSDirectionReference.Mag: 
          return "M"; 
         
        case ImGearEXIFGPSDirectionReference.Tru: 
          return "T"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Distance writer used by DestDistanceReference. KiloMeter, MilesPerHour and Knots become "K",
    /// "M" and "N", the letters ConvertStringToDistanceReference accepts.
    /// </summary>
    private string ConvertDistanceReferenceToString(object DistanceReferenceObject)
    { 
      if (DistanceReferenceObject == null) 
        return null;     
      switch ((ImGearEXIFGPSDistanceReference)DistanceReferenceObject) 
      {             
        case ImGearEXIFGPSDistanceReference.KiloMeter: 
          return "K"; 
         
        case ImGearEXIFGPSDistanceReference.MilesPerHour: 
          return "M"; 
             
        case ImGearEXIFGPSDistanceReference.Knots: 
          return "N"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Status writer: Measurement writes "A" and Invalidity writes "V". These are the only stored
    /// codes the Status getter turns back into a non-null result.
    /// </summary>
    private string ConvertStatusToString(object StatusObject)
    { 
      if (StatusObject == null) 
        return null;     
      switch ((ImGearEXIFGPSStatus)StatusObject) 
      {             
        case ImGearEXIFGPSStatus.Measurement: 
          return "A"; 
         
        case ImGearEXIFGPSStatus.Invalidity: 
          return "V"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Measure-mode writer, emitting the digit strings "2" and "3" that ConvertStringToMeasureMode
    /// parses.
    /// </summary>
    private string ConvertMeasureModeToString(object MeasureModeObject)
    { 
      if (MeasureModeObject == null) 
        return null;     
      switch ((ImGearEXIFGPSMeasureMode)MeasureModeObject) 
      {             
        case ImGearEXIFGPSMeasureMode.TwoDimension: 
          return "2"; 
         
        case ImGearEXIFGPSMeasureMode.Dimension: 
          return "3"; 
             
        default: 
          return null;               
      } 
    }     
    
    /// <summary>
    /// Typed wrapper over the object-returning parser. A null result stays null; otherwise the
    /// boxed enum is unboxed into the nullable. Getters call these wrappers so callers see
    /// ImGearEXIFGPSLatitudeReference? rather than object.
    /// </summary>
    private ImGearEXIFGPSLatitudeReference? ConvertStringToLatitudeReferenceObject(string value) 
    { 
      object Latitude = this.ConvertStringToLatitudeReference(value); 
      if (Latitude == null) 
        return null;     
      
      return (ImGearEXIFGPSLatitudeReference)Latitude; 
    } 
     
    /// <summary>
    /// Longitude counterpart, used by LongitudeReference and DestLongitudeReference.
    /// </summary>
    private ImGearEXIFGPSLongitudeReference? ConvertStringToLongitudeReferenceObject(string value) 
    { 
      object Longitude = this.ConvertStringToLongitudeReference(value); 
      if (Longitude == null) 
        return null;     
      
      return (ImGearEXIFGPSLongitudeReference)Longitude; 
    } 
     
    
    /// <summary>
    /// Used only by the SpeedReference getter.
    /// </summary>
    private ImGearEXIFGPSSpeedReference? ConvertStringToSpeedReferenceObject(string value) 
    { 
      object SpeedReference = this.ConvertStringToSpeedReference(value); 
      if (SpeedReference == null) 
        return null;     
      
      return (ImGearEXIFGPSSpeedReference)SpeedReference; 
    } 
     
    /// <summary>
    /// Shared by the three direction-reference getters, each of which reads its own tag ID.
    /// </summary>
    private ImGearEXIFGPSDirectionReference? ConvertStringToDirectionReferenceObject(string value) 
    { 
      object DirectionReferenceObject = this.ConvertStringToDirectionReference(value); 
      if (DirectionReferenceObject == null) 
        return null;     
      
      return (ImGearEXIFGPSDirectionReference)DirectionReferenceObject; 
    } 
     
    
    /// <summary>
    /// Used only by the DestDistanceReference getter.
    /// </summary>
    private ImGearEXIFGPSDistanceReference? ConvertStringToDistanceReferenceObject(string value) 
    { 
      object DistanceReferenceObject = this.ConvertStringToDistanceReference(value); 
      if (DistanceReferenceObject == null) 
        return null;     
      
      return (ImGearEXIFGPSDistanceReference)DistanceReferenceObject; 
    } 
     
    /// <summary>
    /// Used by the Status getter; a stored code other than A or V in either case comes back as
    /// null.
    /// </summary>
    private ImGearEXIFGPSStatus? ConvertStringToStatusObject(string value) 
    { 
      object StatusObject = this.ConvertStringToStatus(value); 
      if (StatusObject == null) 
        return null;     
      
      return (ImGearEXIFGPSStatus)StatusObject; 
    } 
     
    /// <summary>
    /// Used by the MeasureMode getter; only "2" or "3" as the first character produce a value.
    /// </summary>
    private ImGearEXIFGPSMeasureMode? ConvertStringToMeasureModeObject(string value) 
    { 
      object MeasureModeObject = this.ConvertStringToMeasureMode(value); 
      if (MeasureModeObject == null) 
        return null;     
      
      return (ImGearEXIFGPSMeasureMode)MeasureModeObject; 
    } 
     
    /// <summary>
    /// Nullable overloads called by the setters. Overload resolution binds an
    /// ImGearEXIFGPSLatitudeReference? argument here. The local below is typed object, so the inner
    /// call binds to the object overload rather than to this method again.
    /// </summary>
    private string ConvertLatitudeReferenceToString(ImGearEXIFGPSLatitudeReference? Latitude) 
    { 
      // A nullable with no value becomes a null object, which the object overload turns into null.
      // Otherwise the enum is boxed; for example, South boxes and is written as "S".
      object LatitudeObject = Latitude != null ? (object)Latitude : null; 
      return this.ConvertLatitudeReferenceToString(LatitudeObject); 
    } 
     
    private string ConvertLongitudeReferenceToString(ImGearEXIFGPSLongitudeReference? Longitude) 
    { 
      object LongitudeObject = Longitude != null ? (object)Longitude : null; 
      return this.ConvertLongitudeReferenceToString(LongitudeObject); 
    } 
     
    private string ConvertSpeedReferenceToString(ImGearEXIFGPSSpeedReference? SpeedReference) 
    { 
      object SpeedReferenceObject = SpeedReference != null ? (object)SpeedReference : null; 
      return this.ConvertSpeedReferenceToString(SpeedReferenceObject); 
    } 
     
    /// <summary>
    /// Called by the TrackReference, ImgDirectionReference and DestBearingReference setters.
    /// </summary>
    private string ConvertDirectionReferenceToString(ImGearEXIFGPSDirectionReference? DirectionReferenceObject) 
    { 
      object DirectionReferenceObjectValue = DirectionReferenceObject != null ? (object)DirectionReferenceObject : null; 
      return this.ConvertDirectionReferenceToString(DirectionReferenceObjectValue); 
    } 
     
    private string ConvertDistanceReferenceToString(ImGearEXIFGPSDistanceReference? DistanceReferenceObject) 
    { 
      object DistanceReferenceObjectValue = DistanceReferenceObject != null ? (object)DistanceReferenceObject : null; 
      return this.ConvertDistanceReferenceToString(DistanceReferenceObjectValue); 
    } 
     
    private string ConvertStatusToString(ImGearEXIFGPSStatus? StatusObject) 
    { 
      object StatusObjectValue = StatusObject != null ? (object)StatusObject : null; 
      return this.ConvertStatusToString(StatusObjectValue); 
    } 
     
    private string ConvertMeasureModeToString(ImGearEXIFGPSMeasureMode? MeasureModeObject) 
    { 
      object MeasureModeObjectValue = MeasureModeObject != null ? (object)MeasureModeObject : null; 
      return this.ConvertMeasureModeToString(MeasureModeObjectValue); 
    }     

    /// <summary>
    /// Gets or sets the ContainsGPSInfo ID.
    /// </summary>
    public byte[] VersionID
    {
      // Both accessors use the ContainsGPSInfo tag ID, so this property reads and writes the bytes
      // stored under that tag.
      get
      {
        return this.Node.GetUByteArray(ImGearEXIFGPSTagIDs.ContainsGPSInfo);
      }
      set
      {
        this.Node.SetUByteArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.ContainsGPSInfo, value);
      }
    }

    /// <summary>
    /// Gets or sets the Latitude Reference string.
    /// </summary>
    public ImGearEXIFGPSLatitudeReference? LatitudeReference
    {
      // Reads the raw string and parses it. Null, empty or an unrecognised first letter all return
      // null, so a null result does not distinguish those cases.
      get
      {
        return this.ConvertStringToLatitudeReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.LatitudeReference));
      }
      set
      {
        // Converts to "N" or "S" before storing; a null value reaches SetString as null.
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.LatitudeReference, this.ConvertLatitudeReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the Latitude set.
    /// </summary>
    public ImGearRationalUInt[] Latitude
    {
      // Latitude is an array of unsigned rationals passed to and from the node with no conversion
      // or length check here.
      get
      {
        return this.Node.GetULongArray(ImGearEXIFGPSTagIDs.Latitude);
      }
      set
      {
        this.Node.SetULongArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Latitude, value);
      }
    }

    /// <summary>
    /// Gets or sets the Longitude Reference string.
    /// </summary>
    public ImGearEXIFGPSLongitudeReference? LongitudeReference
    {
      get
      {
        return this.ConvertStringToLongitudeReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.LongitudeReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.LongitudeReference, this.ConvertLongitudeReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the Longitude set.
    /// </summary>
    public ImGearRationalUInt[] Longitude
    {
      get
      {
        return this.Node.GetULongArray(ImGearEXIFGPSTagIDs.Longitude);
      }
      set
      {
        this.Node.SetULongArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Longitude, value);
      }
    }

    /// <summary>
    /// Gets or sets the Altitude Reference set.
    /// </summary>
    public ImGearEXIFGPSAltitudeReference? AltitudeReference
    {
      // Unlike the string-based reference tags, the altitude reference is stored as a ushort and
      // becomes the enum by numeric cast.
      get
      {
        ushort? valueAltitudeReference = this.Node.GetUShort(ImGearEXIFGPSTagIDs.AltitudeReference);
        // The cast accepts any ushort, so a stored number that matches no named member still comes
        // back as a non-null enum value rather than null.
        return valueAltitudeReference == null ? null : (ImGearEXIFGPSAltitudeReference?)valueAltitudeReference;
      }
      set
      {
        // A null value is passed on as a null ushort; otherwise the enum's underlying value is
        // cast to ushort.
        this.Node.SetUShort(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.AltitudeReference, value == null ? null : (ushort?)value);
      }
    }

    /// <summary>
    /// Gets or sets the Altitude set.
    /// </summary>
    public ImGearRationalUInt? Altitude
    {
      // Single nullable rational passed straight through; no unit conversion or range check
      // happens here.
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.Altitude);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Altitude, value);
      }
    }

    /// <summary>
    /// Gets or sets the Time Stamp set.
    /// </summary>
    public ImGearRationalUInt[] TimeStamp
    {
      get
      {
        // Same array-of-rationals path as Latitude, under the TimeStamp tag.
        return this.Node.GetULongArray(ImGearEXIFGPSTagIDs.TimeStamp);
      }
      set
      {
        this.Node.SetULongArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.TimeStamp, value);
      }
    }

    /// <summary>
    /// Gets or sets the Satellites string.
    /// </summary>
    public string Satellites
    {
      get
      {
        // Free-text tag, read and written as-is with none of the first-character parsing the
        // reference tags use.
        return this.Node.GetString(ImGearEXIFGPSTagIDs.Satellites);
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Satellites, value);
      }
    }

    /// <summary>
    /// Gets or sets the Status value.
    /// </summary>
    public ImGearEXIFGPSStatus? Status
    {
      get
      {
        // Status follows the same string-and-parse path as the reference tags, so "A" or "V" in
        // either case maps to the enum.
        return this.ConvertStringToStatusObject(this.Node.GetString(ImGearEXIFGPSTagIDs.Status));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Status, this.ConvertStatusToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the MeasureMode value.
    /// </summary>
    public ImGearEXIFGPSMeasureMode? MeasureMode
    {
      get
      {
        // Stored as "2" or "3"; any other stored content reads as null.
        return this.ConvertStringToMeasureModeObject(this.Node.GetString(ImGearEXIFGPSTagIDs.MeasureMode));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.MeasureMode, this.ConvertMeasureModeToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the DOP value.
    /// </summary>
    public ImGearRationalUInt? DOP
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.DOP);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DOP, value);
      }
    }

    /// <summary>
    /// Gets or sets the SpeedReference value.
    /// </summary>
    public ImGearEXIFGPSSpeedReference? SpeedReference
    {
      get
      {
        // Writes "K", "M" or "N"; reading accepts those letters in either case.
        return this.ConvertStringToSpeedReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.SpeedReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.SpeedReference, this.ConvertSpeedReferenceToString(value));
      }
    }
    /// <summary>
    /// Gets or sets the Speed value.
    /// </summary>
    public ImGearRationalUInt? Speed
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.Speed);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Speed, value);
      }
    }

    /// <summary>
    /// Gets or sets the TrackReference value.
    /// </summary>
    public ImGearEXIFGPSDirectionReference? TrackReference
    {
      get
      {
        // TrackReference, ImgDirectionReference and DestBearingReference share the direction
        // parser and writer, each under its own tag ID.
        return this.ConvertStringToDirectionReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.TrackReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.TrackReference, this.ConvertDirectionReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the Track value.
    /// </summary>
    public ImGearRationalUInt? Track
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.Track);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Track, value);
      }
    }

    /// <summary>
    /// Gets or sets the ImgDirectionReference value.
    /// </summary>
    public ImGearEXIFGPSDirectionReference? ImgDirectionReference
    {
      get
      {
        return this.ConvertStringToDirectionReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.ImgDirectionReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.ImgDirectionReference, this.ConvertDirectionReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the ImgDirection value.
    /// </summary>
    public ImGearRationalUInt? ImgDirection
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.ImgDirection);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.ImgDirection, value);
      }
    }

    /// <summary>
    /// Gets or sets the MapDatum string.
    /// </summary>
    public string MapDatum
    {
      get
      {
        // Plain string, stored and returned unchanged.
        return this.Node.GetString(ImGearEXIFGPSTagIDs.MapDatum);
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.MapDatum, value);
      }
    }

    /// <summary>
    /// Gets or sets the DestLatitudeReference value.
    /// </summary>
    public ImGearEXIFGPSLatitudeReference? DestLatitudeReference
    {
      get
      {
        // Uses the same N/S helpers as LatitudeReference but a separate tag ID, so the two values
        // are independent.
        return this.ConvertStringToLatitudeReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.DestLatitudeReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestLatitudeReference, this.ConvertLatitudeReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the DestLatitude set.
    /// </summary>
    public ImGearRationalUInt[] DestLatitude
    {
      get
      {
        // Destination latitude rationals, with the same pass-through handling as Latitude.
        return this.Node.GetULongArray(ImGearEXIFGPSTagIDs.DestLatitude);
      }
      set
      {
        this.Node.SetULongArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestLatitude, value);
      }
    }

    /// <summary>
    /// Gets or sets the DestLongitudeReference value.
    /// </summary>
    public ImGearEXIFGPSLongitudeReference? DestLongitudeReference
    {
      get
      {
        // Same E/W helpers as LongitudeReference, under the destination tag ID.
        return this.ConvertStringToLongitudeReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.DestLongitudeReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestLongitudeReference, this.ConvertLongitudeReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the DestLongitude set.
    /// </summary>
    public ImGearRationalUInt[] DestLongitude
    {
      get
      {
        return this.Node.GetULongArray(ImGearEXIFGPSTagIDs.DestLongitude);
      }
      set
      {
        this.Node.SetULongArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestLongitude, value);
      }
    }

    /// <summary>
    /// Gets or sets the DestBearingReference value.
    /// </summary>
    public ImGearEXIFGPSDirectionReference? DestBearingReference
    {
      get
      {
        return this.ConvertStringToDirectionReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.DestBearingReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestBearingReference, this.ConvertDirectionReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the DestBearing value.
    /// </summary>
    public ImGearRationalUInt? DestBearing
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.DestBearing);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestBearing, value);
      }
    }

    /// <summary>
    /// Gets or sets the DestDistanceReference value.
    /// </summary>
    public ImGearEXIFGPSDistanceReference? DestDistanceReference
    {
      get
      {
        // The only property that goes through the distance parser and writer.
        return this.ConvertStringToDistanceReferenceObject(this.Node.GetString(ImGearEXIFGPSTagIDs.DestDistanceReference));
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestDistanceReference, this.ConvertDistanceReferenceToString(value));
      }
    }

    /// <summary>
    /// Gets or sets the DestDistance value.
    /// </summary>
    public ImGearRationalUInt? DestDistance
    {
      get
      {
        return this.Node.GetULong(ImGearEXIFGPSTagIDs.DestDistance);
      }
      set
      {
        this.Node.SetULong(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DestDistance, value);
      }
    }

    /// <summary>
    /// Gets or sets the ProcessingMethod value.
    /// </summary>
    public byte[] ProcessingMethod
    {
      get
      {
        // Raw bytes with no decoding here.
        return this.Node.GetUByteArray(ImGearEXIFGPSTagIDs.ProcessingMethod);
      }
      set
      {
        this.Node.SetUByteArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.ProcessingMethod, value);
      }
    }

    /// <summary>
    /// Gets or sets the AreaInformation value.
    /// </summary>
    public byte[] AreaInformation
    {
      get
      {
        return this.Node.GetUByteArray(ImGearEXIFGPSTagIDs.AreaInformation);
      }
      set
      {
        this.Node.SetUByteArray(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.AreaInformation, value);
      }
    }

    /// <summary>
    /// Gets or sets the DateStamp string.
    /// </summary>
    public string DateStamp
    {
      get
      {
        // Plain string with no date parsing or format check.
        return this.Node.GetString(ImGearEXIFGPSTagIDs.DateStamp);
      }
      set
      {
        this.Node.SetString(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.DateStamp, value);
      }
    }

    /// <summary>
    /// Gets or sets the Differential value.
    /// </summary>
    public ImGearEXIFGPSDifferential? Differential
    {
      get
      {
        // Same ushort-to-enum cast as AltitudeReference, so any stored number yields a non-null
        // value.
        ushort? valueDifferential = this.Node.GetUShort(ImGearEXIFGPSTagIDs.Differential);
        return valueDifferential == null ? null : (ImGearEXIFGPSDifferential?)valueDifferential;
      }
      set
      {
        // Null passes through as a null ushort; otherwise the enum's underlying value is stored.
        this.Node.SetUShort(ImGearMetadataFormats.EXIFGPS, ImGearEXIFGPSTagIDs.Differential, value == null ? null : (ushort?)value);
      }
    }
  }
}
