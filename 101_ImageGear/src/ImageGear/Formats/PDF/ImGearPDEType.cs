/*
 * Element and object kinds numbered from CONTENT as 0; CONTAINER is 12 and GROUP is 17, the two
 * kinds the clip walker recurses into, and LASTTYPE ends the list at 31.
 */
namespace ImageGear.Formats.PDF
{
	public enum ImGearPDEType
	{
		CONTENT,
		TEXT,
		PATH,
		IMAGE,
		FORM,
		POSTSCRIPT,
		XOBJECT,
		CLIP,
		FONT,
		COLORSPACE,
		GSTATE,
		PLACE,
		CONTAINER,
		SYSFONT,
		PATTERN,
		DEVICENCOLORS,
		SHADING,
		GROUP,
		UNKNOWN,
		BEGIN_CONTAINER,
		END_CONTAINER,
		BEGIN_GROUP,
		END_GROUP,
		XGROUP,
		SOFTMASK,
		SYSENCODING,
		DOC,
		PAGE,
		READER,
		WRITER,
		TEXTITEM,
		LASTTYPE
	}
}
