/*
 * Defines the top-level XMP metadata object, a wrapper around a metadata tree that exposes each
 * supported schema as a property. Every property getter and setter delegates to the schema type's
 * static OC and PC methods with this root's tree I. The root therefore holds no schema objects of
 * its own: reading finds or wraps the matching child node, and assigning replaces it. F produces a
 * copy by cloning the whole tree.
 */
using System;

using ImageGear.Core;
using ImageGear.Formats.XMP.Basic;
using ImageGear.Formats.XMP.DublinCore;
using ImageGear.Formats.XMP.AdobePDF;
using ImageGear.Formats.XMP.CameraRaw;
using ImageGear.Formats.XMP.RightsManagement;
using ImageGear.Formats.XMP.BasicJobTicket;
using ImageGear.Formats.XMP.MediaManagement;
using ImageGear.Formats.XMP.DynamicMedia;
using ImageGear.Formats.XMP.Photoshop;
using ImageGear.Formats.XMP.TIFF;
using ImageGear.Formats.XMP.EXIF;
using ImageGear.Formats.XMP.EXIFAux;
using ImageGear.Formats.XMP.PagedText;
using ImageGear.Formats.XMP.IPTC;

namespace ImageGear.Formats.XMP
{
    public class ImGearXMPMetadataRoot : ImGearFormatMetadata
    {
        /// <summary>
        /// A fresh root gets a new XMP tree whose tag id is the xap member of ImGearXMPTagIDs,
        /// converted to int.
        /// </summary>
        public ImGearXMPMetadataRoot()
            :base( new ImGearMetadataTree( ImGearMetadataFormats.XMP, Convert.ToInt32( ImGearXMPTagIDs.xap ) ) )
        { }

        /// <summary>
        /// Used by IUD.A to wrap an existing tree, after which the root is cached on that tree.
        /// </summary>
        internal ImGearXMPMetadataRoot(ImGearMetadataTree tree)
            : base(tree)
        { }

        // xap - Basic Metadata
        public ImGearBasicXMPMetadata Basic
        {
            get { return ImGearBasicXMPMetadata.OC(I); }
            // Setters pass the value straight through. Any check on it is made inside the schema's
            // PC; for EXIF Aux, that PC checks the tree name and treats null as removal.
            set { ImGearBasicXMPMetadata.PC(I, value); }
        }

        // dc - Dublin Core XMP Metadata 
        public ImGearDublinCoreXMPMetadata DublinCore
        {
            get { return ImGearDublinCoreXMPMetadata.OC(I); }
            set { ImGearDublinCoreXMPMetadata.PC(I, value); }
        }

        // pdf - Adobe PDF XMP Metadata
        public ImGearAdobePDFXMPMetadata AdobePDF
        {
            get { return ImGearAdobePDFXMPMetadata.OC(I); }
            set { ImGearAdobePDFXMPMetadata.PC(I, value); }
        }
        //crs - Camera Raw XML Metadata
        public ImGearCameraRawXMPMetadata CameraRaw
        {
            get { return ImGearCameraRawXMPMetadata.OC(I); }
            set { ImGearCameraRawXMPMetadata.PC(I, value); }
        }

        // xapRights - Rights Management XMP Metadata
        public ImGearRightsManagementXMPMetadata RightsManagement
        {
            get { return ImGearRightsManagementXMPMetadata.OC(I); }
            set { ImGearRightsManagementXMPMetadata.PC(I, value); }
        }

        // xapBJ - Basic Job Ticket
        public ImGearBasicJobTicketXMPMetadata BasicJobTicket
        {
            get { return ImGearBasicJobTicketXMPMetadata.OC(I); }
            set { ImGearBasicJobTicketXMPMetadata.PC(I, value); }
        }

        // xmpMM - Media Management XMP Metadata
        public ImGearMediaManagementXMPMetadata MediaManagement
        {
            get { return ImGearMediaManagementXMPMetadata.OC(I); }
            set { ImGearMediaManagementXMPMetadata.PC(I, value); }
        }

        // xmpDM - Dynamic Media XMP Metadata
        public ImGearDynamicMediaXMPMetadata DynamicMedia
        {
            get { return ImGearDynamicMediaXMPMetadata.OC(I); }
            set { ImGearDynamicMediaXMPMetadata.PC(I, value); }
        }

        // photoshop - Photoshop XMP Metadata
        public ImGearPhotoshopXMPMetadata Photoshop
        {
            get { return ImGearPhotoshopXMPMetadata.OC(I); }
            set { ImGearPhotoshopXMPMetadata.PC(I, value); }
        }

        // tiff - TIFF XMP Metadata
        public ImGearTIFFXMPMetadata TIFF
        {
            get { return ImGearTIFFXMPMetadata.OC(I); }
            set { ImGearTIFFXMPMetadata.PC(I, value); }
        }

        // exif - EXIF XMP Metadata
        public ImGearEXIFXMPMetadata EXIF
        {
            get { return ImGearEXIFXMPMetadata.OC(I); }
            set { ImGearEXIFXMPMetadata.PC(I, value); }
        }

        // exifAux - EXIF Aux XMP Metadata
        public ImGearEXIFAuxXMPMetadata EXIFAux
        {
            // Repeated gets can return the same wrapper instance, because OC caches it on the
            // child node, as ImGearEXIFAuxXMPMetadata.OC shows.
            get { return ImGearEXIFAuxXMPMetadata.OC(I); }
            set { ImGearEXIFAuxXMPMetadata.PC(I, value); }
        } 

        // xmpTPG - Paged Text XMP Metadata
        public ImGearPagedTextXMPMetadata PagedText
        {
            get { return ImGearPagedTextXMPMetadata.OC(I); }
            set { ImGearPagedTextXMPMetadata.PC(I, value); }
        }
        
        // Iptc4xmpCore - IPTC Core XMP Metadata
        public ImGearIPTC4XMPCoreMetadata IPTC
        {
            get { return ImGearIPTC4XMPCoreMetadata.OC(I); }
            set { ImGearIPTC4XMPCoreMetadata.PC(I, value); }
        }
       
        internal override ImGearFormatMetadata F()
        {
            // since it's root, just clone it
            ImGearXMPMetadataRoot root = new ImGearXMPMetadataRoot(this.I.Clone() as ImGearMetadataTree);
            return root;
        }       
    }
}
