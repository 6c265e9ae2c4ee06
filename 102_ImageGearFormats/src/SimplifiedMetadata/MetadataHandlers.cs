/*
 * Loads a table of length-prefixed UTF-16 strings from an embedded resource, and adapts four
 * metadata kinds to one handler interface. NameTable's static constructor fetches the resource and
 * passes it through ResourceDecoder.DecodeStream, which can DES-decrypt and then inflate the
 * bytes. GetStr later reads entries from that byte table by offset. Each handler reads a metadata
 * tree through a format serializer and wraps it in a typed object, which is cached on the tree's
 * Registered property. Writing hands the tree back to the same serializer.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Security.Cryptography;

namespace ImageGear.Formats.SimplifiedMetadata
{
    //===============
    // Type Information Storage
    //===============
    class NameTable
    {
        /// <summary>
        /// Runs once before the first use of GetStr, so _names is filled by then; the resource name
        /// is stored encoded and turned back into text before the lookup.
        /// </summary>
        static NameTable()
        {
            if (_names == null)
            {
                string resname = "SW1hZ2VHZWFyMjEuRm9ybWF0cy5TaW1wbGlmaWVkTWV0YWRhdGFJbWFnZUdlYXIyMS5Gb3JtYXRzLlNpbXBsaWZpZWRNZXRhZGF0YQ==";
                byte[] resb = Convert.FromBase64String(resname);
                resname = Encoding.UTF8.GetString(resb, 0, resb.Length);
                Stream res = Assembly.GetExecutingAssembly().GetManifestResourceStream(resname);
                _names = ResourceDecoder.DecodeStream(res);
            }
        }
        internal static readonly byte[] _names;
        /// <summary>
        /// Reads one string at byte offset offs. A prefix of one, two or four bytes gives the
        /// length in bytes, and the top bits of the first byte choose the form. With 0x0A the
        /// length is 10, read from offs+1, which gives five UTF-16 characters.
        /// </summary>
        static internal string GetStr(int offs)
        {
            int len;

            //decode the length

            if ((_names[offs] & 0x80) == 0)
            {
                len = _names[offs];
                offs += 1;
            }
            else if ((_names[offs] & 0x40) == 0)
            {
                // Pattern 10: the low 6 bits and the next byte form a 14-bit length, so 0x81 0x02
                // gives (1<<8)+2 = 258.
                len = (_names[offs] & ~0x80) << 8;
                len += _names[offs + 1];
                offs += 2;
            }
            else
            {
                // Pattern 11: the low 6 bits and three more bytes form a 30-bit length.
                len = (_names[offs] & ~0xC0) << 24;
                len += _names[offs + 1] << 16;
                len += _names[offs + 2] << 8;
                len += _names[offs + 3];
                offs += 4;
            }

            if (len < 1)
                return string.Empty;

            // len counts bytes, not characters, because Encoding.Unicode is UTF-16 little-endian.
            String str = Encoding.Unicode.GetString(_names, offs, len);
            // Interning returns the pooled instance, so equal names read from different offsets
            // share one reference.
            return string.Intern(str);
        }
    }

    //===============
    // Metadata API
    //===============
    class ExifMetadataHandler : IFormatMetadataHandler
    {
        /// <summary>
        /// Returns null when the head has no child or the serializer yields no tree. An existing
        /// EXIF wrapper on the tree is reused; any other Registered object is replaced, so repeated
        /// reads of one tree give the same object.
        /// </summary>
        public ImageGear.Formats.ImGearFormatMetadata ReadMetadata(ImageGear.Core.ImGearMetadataHead theHead)
        {
            if (theHead.Child == null)
                return null;
            ImageGear.Core.ImGearMetadataTree tree = TiffMetadataSerializer.ReadTree(theHead);
            if (tree != null)
            {
                if (tree.Registered == null || tree.Registered is ImageGear.Formats.EXIF.ImGearEXIFMetadata == false)
                    tree.Registered = new ImageGear.Formats.EXIF.ImGearEXIFMetadata(tree);
                return tree.Registered as ImageGear.Formats.EXIF.ImGearEXIFMetadata;
            }
            return null;
        }
        public void WriteMetadata(ImageGear.Core.ImGearMetadataHead theHead, ImageGear.Formats.ImGearFormatMetadata theMetadata)
        {
            // A null metadata object passes a null tree on to the serializer.
            ImageGear.Core.ImGearMetadataTree root = (theMetadata != null) ? theMetadata.MetadataTree : null;
            TiffMetadataSerializer.WriteTree(theHead, root);
        }
        public ImageGear.Formats.ImGearMetadataFormats MetadataFormat { get { return (ImageGear.Formats.ImGearMetadataFormats)1100; } }
    }

    //===============
    // Decompress/Decrypt
    //===============
    class ResourceDecoder
    {
        //===============
        // GetAssemblyName
        //===============
        static string GetAssemblyName(Assembly theAssembly)
        {
            // Keeps only the simple name before the first comma, so "Foo, Version=…" becomes
            // "Foo".
            string fname = theAssembly.FullName;

            int offs = fname.IndexOf(',');
            if (offs >= 0)
                fname = fname.Substring(0, offs);
            return fname;
        }
        //===============
        // GetPKToken
        //===============
        static byte[] GetPKToken(Assembly theAssembly)
        {
            // Pulls the 16 hex digits after "PublicKeyToken=" out of the full assembly name and
            // returns them as 8 bytes. It returns null when the token is absent, starts with 'n'
            // (as in "null"), or fails to parse, since the catch below swallows any exception.
            try
            {
                string publicid = theAssembly.FullName;
                int offs = publicid.IndexOf("PublicKeyToken=");
                if (offs < 0)
                {
                    offs = publicid.IndexOf("publickeytoken=");
                }
                if (offs < 0)
                {
                    return null;
                }
                // 15 is the length of "PublicKeyToken=", so offs now points at the token's first
                // character.
                offs += 15;
                string tok;
                if (publicid[offs] == 'n' || publicid[offs] == 'N')
                {
                    return null;
                }
                tok = publicid.Substring(offs, 16);
                long dtok;
                dtok = long.Parse(tok, System.Globalization.NumberStyles.HexNumber);
                byte[] tokb = BitConverter.GetBytes(dtok);

                // BitConverter writes in machine byte order. On a little-endian host the reversal
                // puts the bytes in text order, so "0123456789abcdef" gives 01 23 45 67 89 AB CD
                // EF.
                Array.Reverse(tokb);
                return tokb;
            }
            catch { };
            return null;
        }
        static readonly object _syncroot; //sync-root
        static readonly int _size_dec;
        static readonly int _size_deflate;
        static MemoryStream _cache_dec = null;
        static MemoryStream _cache_deflate = null;
        /// <summary>
        /// The size fields start as sentinel values and the caches as empty streams, so
        /// DecodeStream reuses one decryption buffer and one inflation buffer across calls.
        /// </summary>
        static ResourceDecoder() //static ctor
        {

            _cache_dec = null;
            _cache_deflate = null;

            _size_dec = Int32.MaxValue;
            _size_deflate = Int32.MinValue;
            _cache_dec = new MemoryStream(0);
            _cache_deflate = new MemoryStream(0);
            _syncroot = new object();
        }
        //===============
        // DecodeStream
        //===============
        internal static byte[] DecodeStream(Stream s)
        {
            //avoid the same stream accessed 
            lock (_syncroot)
            {
                Stream inp = s;
                MemoryStream ms = null;

                // Only one byte is read, so only the low eight flag bits can be set.
                ushort flags = (ushort)s.ReadByte();

                if ((flags & ((ushort)FileDataFlags.Encrypted)) != 0)
                {
                    DESCryptoServiceProvider csp = new DESCryptoServiceProvider();

                    byte[] iniVect = new byte[8];
                    s.Read(iniVect, 0, 8);
                    csp.IV = iniVect;

                    byte[] pk = new byte[8];
                    s.Read(pk, 0, 8);
                    // When every one of the eight stored key bytes is zero, the key comes from the
                    // executing assembly's public key token instead.
                    bool def_key = true;
                    foreach (byte b in pk)
                    {
                        if (b != 0)
                        {
                            def_key = false;
                            break;
                        }
                    }
                    if (def_key == true)
                        pk = GetPKToken(Assembly.GetExecutingAssembly());
                    csp.Key = pk;

                    if (_cache_dec == null)
                        if (_size_dec == Int32.MaxValue)
                            _cache_dec.Capacity = (int)s.Length;
                        else
                            _cache_dec.Capacity = _size_dec;

                    // SetLength(0) clears the previous call's output from the shared cache before
                    // writing.
                    _cache_dec.SetLength(0);
                    ICryptoTransform ict = csp.CreateDecryptor();
                    int ibs = ict.InputBlockSize;
                    int obs = ict.OutputBlockSize;
                    byte[] obuf = new byte[ict.OutputBlockSize];
                    byte[] ibuf = new byte[ict.InputBlockSize];
                    int p = (int)s.Position;
                    // Full blocks are transformed only while more than one block remains, so the
                    // last block goes through TransformFinalBlock, which removes padding. With the
                    // header ending at 17 and a length of 41, blocks start at 17 and 25, and the
                    // final 8 bytes start at 33.
                    while (p + ibs < s.Length)
                    {
                        //different with CryptoStream - we are caching data
                        int read = s.Read(ibuf, 0, ibs);
                        int n = ict.TransformBlock(ibuf, 0, ibs, obuf, 0);
                        _cache_dec.Write(obuf, 0, n);
                        p += ibs;
                    }
                    //read the final block
                    s.Read(ibuf, 0, (int)(s.Length - p));
                    byte[] fb = ict.TransformFinalBlock(ibuf, 0, (int)(s.Length - p));
                    _cache_dec.Write(fb, 0, fb.Length);

                    // Inflation below reads the decrypted bytes from the start of the cache rather
                    // than from the original stream.
                    inp = _cache_dec;
                    inp.Position = 0;
                    ms = _cache_dec;
                }

                if ((flags & ((ushort)FileDataFlags.Compressed)) != 0)
                {
                    try
                    {
                        if (_cache_deflate == null)
                            if (_size_deflate == Int32.MinValue)
                                _cache_deflate.Capacity = (int)inp.Length * 2;
                            else
                                _cache_deflate.Capacity = _size_deflate;

                        _cache_deflate.SetLength(0);

                        // Reads from inp: the decrypted cache when the encrypted flag was set,
                        // otherwise the source stream just past the flag byte.
                        System.IO.Compression.DeflateStream dt = new System.IO.Compression.DeflateStream(inp, System.IO.Compression.CompressionMode.Decompress);
                        int bsize = 1000;
                        byte[] buffer = new byte[bsize];
                        int rl = 0;
                        // Copies in 1000-byte chunks and stops after the first read that returns
                        // fewer than 1000 bytes.
                        while (true)
                        {
                            rl = dt.Read(buffer, 0, bsize);
                            if (rl > 0)
                                _cache_deflate.Write(buffer, 0, rl);
                            if (rl < bsize)
                                break;
                        };

                        ms = _cache_deflate;
                    }
                    catch (Exception) { };
                }

                if (ms != null)
                {
                    // ToArray copies the contents, so callers keep their bytes after the next call
                    // overwrites the shared cache.
                    return ms.ToArray();
                }
                byte[] inb = new byte[s.Length - s.Position];
                s.Read(inb, 0, inb.Length);
                return inb;
            }
        }
    }


    //====Defs======
    struct NameTagEntry
    {
        /// <summary>
        /// string.Copy makes new string instances and throws on a null argument.
        /// </summary>
        public NameTagEntry(string N, string T)
        {
            Name = string.Copy(N);
            Tag = string.Copy(T);
        }
        public string Name;
        public string Tag;
    }

    struct TagNameEntry
    {
        /// <summary>
        /// The parameters come in the same (name, tag) order as NameTagEntry, although the tag is
        /// assigned first.
        /// </summary>
        public TagNameEntry(string N, string T)
        {
            Tag = string.Copy(T);
            Name = string.Copy(N);
        }
        public string Name;
        public string Tag;
    }


    class XmpMetadataHandler : IFormatMetadataHandler
    {
        /// <summary>
        /// Same flow as the EXIF handler, but it uses the XMP serializer and the XMP root wrapper.
        /// </summary>
        public ImageGear.Formats.ImGearFormatMetadata ReadMetadata(ImageGear.Core.ImGearMetadataHead theHead)
        {
            if (theHead.Child == null)
                return null;
            ImageGear.Core.ImGearMetadataTree tree = XmpMetadataSerializer.ReadTree(theHead);
            if (tree != null)
            {
                if (tree.Registered == null || tree.Registered is ImageGear.Formats.XMP.ImGearXMPMetadataRoot == false)
                    tree.Registered = new ImageGear.Formats.XMP.ImGearXMPMetadataRoot(tree);
                return tree.Registered as ImageGear.Formats.XMP.ImGearXMPMetadataRoot;
            }
            return null;
        }
        public void WriteMetadata(ImageGear.Core.ImGearMetadataHead theHead, ImageGear.Formats.ImGearFormatMetadata theMetadata)
        {
            ImageGear.Core.ImGearMetadataTree root = (theMetadata != null) ? theMetadata.MetadataTree : null;
            XmpMetadataSerializer.WriteTree(theHead, root);
        }
        public ImageGear.Formats.ImGearMetadataFormats MetadataFormat { get { return (ImageGear.Formats.ImGearMetadataFormats)3000; } }
    }


    /// <summary>
    /// Follows the same read-wrap-cache and write pattern, through the IPTC serializer.
    /// </summary>
    class IptcMetadataHandler : IFormatMetadataHandler
    {
        public ImageGear.Formats.ImGearFormatMetadata ReadMetadata(ImageGear.Core.ImGearMetadataHead theHead)
        {
            if (theHead.Child == null)
                return null;
            ImageGear.Core.ImGearMetadataTree tree = IptcMetadataSerializer.ReadTree(theHead);
            if (tree != null)
            {
                if (tree.Registered == null || tree.Registered is ImageGear.Formats.IPTC.ImGearIPTCMetadata == false)
                    tree.Registered = new ImageGear.Formats.IPTC.ImGearIPTCMetadata(tree);
                return tree.Registered as ImageGear.Formats.IPTC.ImGearIPTCMetadata;
            }
            return null;
        }
        public void WriteMetadata(ImageGear.Core.ImGearMetadataHead theHead, ImageGear.Formats.ImGearFormatMetadata theMetadata)
        {
            ImageGear.Core.ImGearMetadataTree root = (theMetadata != null) ? theMetadata.MetadataTree : null;
            IptcMetadataSerializer.WriteTree(theHead, root);
        }
        public ImageGear.Formats.ImGearMetadataFormats MetadataFormat { get { return (ImageGear.Formats.ImGearMetadataFormats)1119; } }
    }


    /// <summary>
    /// Uses the same TIFF serializer as the EXIF handler, but wraps the tree as TIFF metadata. A
    /// tree already wrapped by the other handler is therefore re-wrapped and its Registered object
    /// replaced.
    /// </summary>
    class TiffMetadataHandler : IFormatMetadataHandler
    {
        public ImageGear.Formats.ImGearFormatMetadata ReadMetadata(ImageGear.Core.ImGearMetadataHead theHead)
        {
            if (theHead.Child == null)
                return null;
            ImageGear.Core.ImGearMetadataTree tree = TiffMetadataSerializer.ReadTree(theHead);
            if (tree != null)
            {
                if (tree.Registered == null || tree.Registered is ImageGear.Formats.TIF.ImGearTIFFMetadata == false)
                    tree.Registered = new ImageGear.Formats.TIF.ImGearTIFFMetadata(tree);
                return tree.Registered as ImageGear.Formats.TIF.ImGearTIFFMetadata;
            }
            return null;
        }
        public void WriteMetadata(ImageGear.Core.ImGearMetadataHead theHead, ImageGear.Formats.ImGearFormatMetadata theMetadata)
        {
            ImageGear.Core.ImGearMetadataTree root = (theMetadata != null) ? theMetadata.MetadataTree : null;
            TiffMetadataSerializer.WriteTree(theHead, root);
        }
        public ImageGear.Formats.ImGearMetadataFormats MetadataFormat { get { return (ImageGear.Formats.ImGearMetadataFormats)20; } }
    }
}
