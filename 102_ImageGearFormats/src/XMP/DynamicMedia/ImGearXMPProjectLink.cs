/*
 * Defines the Dynamic Media structure types used inside XMP metadata. Each is a small set of typed
 * XMP values held in fields that start null and are exposed through plain get/set properties. A
 * structure is filled by SetKeyValues, which walks an array of key/value pairs and builds the
 * field for each key it knows. It is read out by GetKeyValues, which emits one pair per non-null
 * field in a fixed order and returns null instead of an empty array when nothing is set.
 * ParseElement is empty in every type, so these structures are built from pairs, never from a
 * single text value.
 */
using System;
using System.Globalization;
using System.Collections.Generic;

using ImageGear.Core;
using A;

namespace ImageGear.Formats.XMP.DynamicMedia
{
    /// <summary>
    /// Structures in this file convert to and from name/value pairs; SetKeyValues reads pairs and GetKeyValues writes
    /// them, using the same key names so a round trip keeps each field.
    /// </summary>
    public class ImGearXMPProjectLink : ImGearXMPStructure
    {
        /// <summary>
        /// Namespace URI of the Dynamic Media schema, with B holding its xmpDM prefix; every
        /// structure in this file repeats this same pair of constants.
        /// </summary>
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// Both fields start null and stay null until a matching key arrives or a property is set;
        /// GetKeyValues leaves out any field that is still null.
        /// </summary>
        private ImGearXMPString type;
        private ImGearXMPString path;

        public ImGearXMPProjectLink()
        { }

        /// <summary>
        /// Builds the structure from parsed pairs by handing the array unchanged to the base
        /// constructor; the public constructor instead leaves every field null.
        /// </summary>
        internal ImGearXMPProjectLink(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        public ImGearXMPString Type
        {
            get { return type; }
            set { type = value; }
        }

        public ImGearXMPString Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// Calling this with any text changes no field, so a plain string value cannot populate
        /// this structure; the same holds for every structure in this file.
        /// </summary>
        internal override void ParseElement(String text)
        { /* there is no need to implement Project Link as string */ }

        /// <summary>
        /// Keys are matched exactly and case-sensitively, so "Type" or " type" is ignored like any
        /// unknown key. Pairs are applied in array order, so a repeated key keeps the last value:
        /// ("type","a") followed by ("type","b") leaves type holding "b". A key that is absent
        /// leaves the existing field untouched rather than clearing it. A null array throws when
        /// Length is read.
        /// </summary>
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "type":
                        {
                            // Wraps the text through the ImGearXMPString constructor, whereas the
                            // later structures in this file go through ImGearXMPString.Parse
                            // instead.
                            type = new ImGearXMPString(pairs[i].Value);
                            break;
                        }
                    case "path":
                        {
                            path = new ImGearXMPString(pairs[i].Value);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Writes type before path no matter what order they were read in. With neither set it
        /// returns null rather than an empty array, so callers must check for null. With only path
        /// set it returns a single pair.
        /// </summary>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (type != null) { list.Add(new ImGearXMPKeyValue("type", type.Value)); }
            if (path != null) { list.Add(new ImGearXMPKeyValue("path", path.Value)); }

            return (list.Count > 0) ? list.ToArray() : null;
        }
    }

    public class ImGearXMPTime : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// The count and its scale are kept as two separate fields; nothing in this type combines
        /// them into a single time amount.
        /// </summary>
        private ImGearXMPInteger timeValue;
        private ImGearXMPRational timeScale;

        public ImGearXMPTime()
        { }

        internal ImGearXMPTime(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        public ImGearXMPInteger Value
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public ImGearXMPRational Scale
        {
            get { return timeScale; }
            set { timeScale = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement Time as string */ }

        internal static ImGearXMPTime UD(String text)
        {
            return null;
        }

        /// <summary>
        /// Works like the other SetKeyValues methods here, except that both values are parsed as
        /// numbers. Bad text therefore throws partway through the loop, and fields already set by
        /// earlier pairs in the same array keep their new values.
        /// </summary>
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "value":
                        {
                            // Int32.Parse uses the current culture. It throws FormatException for
                            // text such as "1.5" or "", and OverflowException for anything beyond
                            // the Int32 range, such as "3000000000".
                            this.timeValue = new ImGearXMPInteger(Int32.Parse(pairs[i].Value));
                            break;
                        }
                    case "scale":
                        {
                            // The scale text goes through ImGearRationalInt.FromString, and
                            // GetKeyValues writes it back with ToString, so a round trip relies on
                            // FromString accepting that output.
                            this.timeScale = new ImGearXMPRational(ImGearRationalInt.FromString(pairs[i].Value));
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            // Written back as text so that SetKeyValues can parse it again; for example a value of 100
            // becomes "100".
            if (timeValue != null) { list.Add(new ImGearXMPKeyValue("value", timeValue.Value.ToString())); }
            if (timeScale != null) { list.Add(new ImGearXMPKeyValue("scale", timeScale.Value.ToString())); }

            return (list.Count > 0) ? list.ToArray() : null;
        }

    }

    /// <summary>
    /// Timecode keeps both its value and its format as plain strings, so any text is accepted here
    /// and no check ties the value to the format.
    /// </summary>
    public class ImGearXMPTimecode : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        private ImGearXMPString timeValue;
        private ImGearXMPString timeFormat;

        public ImGearXMPTimecode()
        { }

        internal ImGearXMPTimecode(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        public ImGearXMPString TimeValue
        {
            get { return timeValue; }
            set { timeValue = value; }
        }

        public ImGearXMPString TimeFormat
        {
            get { return timeFormat; }
            set { timeFormat = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement Timecode as string */ }

        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "timeValue":
                        {
                            this.timeValue = new ImGearXMPString(pairs[i].Value);
                            break;
                        }
                    case "timeFormat":
                        {
                            this.timeFormat = new ImGearXMPString(pairs[i].Value);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the stored strings unchanged, timeValue first, or null when neither part is set.
        /// </summary>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (timeValue != null) { list.Add(new ImGearXMPKeyValue("timeValue", timeValue.Value)); }
            if (timeFormat != null) { list.Add(new ImGearXMPKeyValue("timeFormat", timeFormat.Value)); }

            return (list.Count > 0) ? list.ToArray() : null;
        }
    }

    public class ImGearXMPMarker : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// Two nested time structures followed by five text fields, each written back under the
        /// same key it is read from.
        /// </summary>
        private ImGearXMPTime startTime;
        private ImGearXMPTime duration;
        private ImGearXMPString comment;
        private ImGearXMPString name;
        private ImGearXMPString location;
        private ImGearXMPString target;
        private ImGearXMPString type;

        public ImGearXMPMarker()
        { }

        internal ImGearXMPMarker(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }

        public ImGearXMPTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public ImGearXMPTime Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public ImGearXMPString Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        public ImGearXMPString Name
        {
            get { return name; }
            set { name = value; }
        }

        public ImGearXMPString Location
        {
            get { return location; }
            set { location = value; }
        }

        public ImGearXMPString Target
        {
            get { return target; }
            set { target = value; }
        }

        public ImGearXMPString Type
        {
            get { return type; }
            set { type = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement Marker as string */ }

        /// <summary>
        /// Text fields go through ImGearXMPString.Parse rather than the constructor used by
        /// ImGearXMPProjectLink and ImGearXMPTimecode. As elsewhere, a later duplicate key replaces
        /// the earlier one, unknown keys are skipped, and keys not present leave their fields as
        /// they were.
        /// </summary>
        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {                    
                    case "startTime":
                        startTime = ImGearXMPTime.UD(pairs[i].Value); break;
                    case "duration":
                        duration = ImGearXMPTime.UD(pairs[i].Value); break;
                    case "comment":
                        comment = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "name":
                        name = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "location":
                        location = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "target":
                        target = ImGearXMPString.Parse(pairs[i].Value); break;                                            
                    case "type":
                        type = ImGearXMPString.Parse(pairs[i].Value); break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Output order is fixed, from startTime through type, whatever order the pairs arrived in.
        /// Every present field is turned into text with ToString on its Value, and a structure with
        /// no fields set gives null.
        /// </summary>
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (startTime != null) { list.Add(new ImGearXMPKeyValue("startTime", startTime.Value.ToString())); }
            if (duration != null) { list.Add(new ImGearXMPKeyValue("duration", duration.Value.ToString())); }
            if (comment != null) { list.Add(new ImGearXMPKeyValue("comment", comment.Value.ToString())); }
            if (name != null) { list.Add(new ImGearXMPKeyValue("name", name.Value.ToString())); }
            if (location != null) { list.Add(new ImGearXMPKeyValue("location", location.Value.ToString())); }
            if (target != null) { list.Add(new ImGearXMPKeyValue("target", target.Value.ToString())); }
            if (type != null) { list.Add(new ImGearXMPKeyValue("type", type.Value.ToString())); }

            return (list.Count > 0) ? list.ToArray() : null;
        }
    }

    public class ImGearXMPMedia : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// Path and track text, two nested times, a managed flag and a web statement; all start
        /// null.
        /// </summary>
        private ImGearXMPString path;
        private ImGearXMPString track;
        private ImGearXMPTime startTime;
        private ImGearXMPTime duration;
        private ImGearXMPBoolean managed;
        private ImGearXMPString webStatement;

        public ImGearXMPMedia()
        { }

        internal ImGearXMPMedia(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }


        public ImGearXMPString Path 
        {
            get { return path; }
            set { path = value; }
        }

        public ImGearXMPString Track
        {
            get { return track; }
            set { track = value; }
        }

        public ImGearXMPTime StartTime
        {
            get { return startTime; }
            set { startTime = value; }
        }

        public ImGearXMPTime Duration
        {
            get { return duration; }
            set { duration = value; }
        }

        public ImGearXMPBoolean Managed
        {
            get { return managed; }
            set { managed = value; }
        }

        public ImGearXMPString WebStatement
        {
            get { return webStatement; }
            set { webStatement = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement Media as string */ }

        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "path":
                        path = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "track":
                        track = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "startTime":
                        startTime = ImGearXMPTime.UD(pairs[i].Value); break;
                    case "duration":
                        duration = ImGearXMPTime.UD(pairs[i].Value); break;
                    // The managed flag travels under the key "ManagedFromFileRef", not "managed".
                    // GetKeyValues writes the same key, so reading and writing stay matched, and a
                    // pair keyed "managed" is ignored.
                    case "ManagedFromFileRef":
                        managed = ImGearXMPBoolean.Parse(pairs[i].Value); break;
                    case "webStatement":
                        webStatement = ImGearXMPString.Parse(pairs[i].Value); break;
                    default:
                        break;
                }
            }
        }
        
        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (path != null) { list.Add(new ImGearXMPKeyValue("path", path.Value.ToString())); }
            if (track != null) { list.Add(new ImGearXMPKeyValue("track", track.Value.ToString())); }
            if (startTime != null) { list.Add(new ImGearXMPKeyValue("startTime", startTime.Value.ToString())); }
            if (duration != null) { list.Add(new ImGearXMPKeyValue("duration", duration.Value.ToString())); }
            if (managed != null) { list.Add(new ImGearXMPKeyValue("ManagedFromFileRef", managed.Value.ToString())); }
            if (webStatement != null) { list.Add(new ImGearXMPKeyValue("webStatement", webStatement.Value.ToString())); }
            
            return (list.Count > 0) ? list.ToArray() : null;
        }
    }

    public class ImGearXMPTimeScaleStretch : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// A text quality setting and two real-valued frame settings, the latter parsed with
        /// ImGearXMPReal.Parse.
        /// </summary>
        private ImGearXMPString quality;
        private ImGearXMPReal frameSize;
        private ImGearXMPReal frameOverlappingPercentage;

        public ImGearXMPTimeScaleStretch()
        { }

        internal ImGearXMPTimeScaleStretch(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }


        public ImGearXMPString Quality
        {
            get { return quality; }
            set { quality = value; }
        }

        public ImGearXMPReal FrameSize
        {
            get { return frameSize; }
            set { frameSize = value; }
        }

        public ImGearXMPReal FrameOverlappingPercentage
        {
            get { return frameOverlappingPercentage; }
            set { frameOverlappingPercentage = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement TimeScaleStretch as string */ }

        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "quality":
                        quality = ImGearXMPString.Parse(pairs[i].Value); break;
                    case "frameSize":
                        frameSize = ImGearXMPReal.Parse(pairs[i].Value); break;
                    case "frameOverlappingPercentage":
                        frameOverlappingPercentage = ImGearXMPReal.Parse(pairs[i].Value); break;
                    default:
                        break;
                }
            }
        }

        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (quality != null) { list.Add(new ImGearXMPKeyValue("quality", quality.Value.ToString())); }
            // Reals are written with the invariant culture, so a frame size of 0.25 is written
            // "0.25" even on a machine whose culture writes "0,25". Quality is a string and needs
            // no culture.
            if (frameSize != null) { list.Add(new ImGearXMPKeyValue("frameSize", frameSize.Value.ToString(CultureInfo.InvariantCulture))); }
            if (frameOverlappingPercentage != null) { list.Add(new ImGearXMPKeyValue("frameOverlappingPercentage", frameOverlappingPercentage.Value.ToString(CultureInfo.InvariantCulture))); }

            return (list.Count > 0) ? list.ToArray() : null;
        }
    }

    public class ImGearXMPBeatSpliceStretch : ImGearXMPStructure
    {
        internal const String A = "http://ns.adobe.com/xmp/1.0/DynamicMedia/";
        internal const String B = "xmpDM";

        /// <summary>
        /// A flag, a decibel level held as a real, and a nested time for how long the rise lasts.
        /// </summary>
        private ImGearXMPBoolean useFileBeatsMarker;
        private ImGearXMPReal riseInDecibel;
        private ImGearXMPTime riseInTimeDuration;

        public ImGearXMPBeatSpliceStretch()
        { }

        internal ImGearXMPBeatSpliceStretch(ImGearXMPKeyValue[] pairs)
            : base(pairs)
        { }


        public ImGearXMPBoolean UseFileBeatsMarker
        {
            get { return useFileBeatsMarker; }
            set { useFileBeatsMarker = value; }
        }

        public ImGearXMPReal RiseInDecibel
        {
            get { return riseInDecibel; }
            set { riseInDecibel = value; }
        }

        public ImGearXMPTime RiseInTimeDuration
        {
            get { return riseInTimeDuration; }
            set { riseInTimeDuration = value; }
        }

        internal override void ParseElement(String text)
        { /* there is no need to implement BeatSpliceStretch as string */ }

        internal override void SetKeyValues(ImGearXMPKeyValue[] pairs)
        {
            for (int i = 0; i < pairs.Length; i++)
            {
                switch (pairs[i].Key)
                {
                    case "useFileBeatsMarker":
                        useFileBeatsMarker = ImGearXMPBoolean.Parse(pairs[i].Value); break;
                    case "riseInDecibel":
                        riseInDecibel = ImGearXMPReal.Parse(pairs[i].Value); break;
                    case "riseInTimeDuration":
                        riseInTimeDuration = ImGearXMPTime.UD(pairs[i].Value); break;
                    default:
                        break;
                }
            }
        }

        internal override ImGearXMPKeyValue[] GetKeyValues()
        {
            List<ImGearXMPKeyValue> list = new List<ImGearXMPKeyValue>();

            if (useFileBeatsMarker != null) { list.Add(new ImGearXMPKeyValue("useFileBeatsMarker", useFileBeatsMarker.Value.ToString())); }
            // Only the decibel level uses the invariant culture here; the flag and the nested time
            // are written with their plain ToString.
            if (riseInDecibel != null) { list.Add(new ImGearXMPKeyValue("riseInDecibel", riseInDecibel.Value.ToString(CultureInfo.InvariantCulture))); }
            if (riseInTimeDuration != null) { list.Add(new ImGearXMPKeyValue("riseInTimeDuration", riseInTimeDuration.Value.ToString())); }

            return (list.Count > 0) ? list.ToArray() : null;
        }
    }
}
