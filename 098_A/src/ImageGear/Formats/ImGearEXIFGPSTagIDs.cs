namespace ImageGear.Formats
{
    /// <summary>The numbers of the EXIF GPS tags, as the EXIF specification gives them; GPS_IFD is the tag of the GPS directory's tree.</summary>
    public enum ImGearEXIFGPSTagIDs
    {
        ContainsGPSInfo = 0,
        LatitudeReference = 1,
        Latitude = 2,
        LongitudeReference = 3,
        Longitude = 4,
        AltitudeReference = 5,
        Altitude = 6,
        TimeStamp = 7,
        Satellites = 8,
        Status = 9,
        MeasureMode = 10,
        DOP = 11,
        SpeedReference = 12,
        Speed = 13,
        TrackReference = 14,
        Track = 15,
        ImgDirectionReference = 16,
        ImgDirection = 17,
        MapDatum = 18,
        DestLatitudeReference = 19,
        DestLatitude = 20,
        DestLongitudeReference = 21,
        DestLongitude = 22,
        DestBearingReference = 23,
        DestBearing = 24,
        DestDistanceReference = 25,
        DestDistance = 26,
        ProcessingMethod = 27,
        AreaInformation = 28,
        DateStamp = 29,
        Differential = 30,
        // The GPS directory's tree under IFD0 (its pointer tag is ImGearTIFTagIDs.GPS_IFD).
        GPS_IFD = 1101,
        GPSStart = GPS_IFD,
    }
}
