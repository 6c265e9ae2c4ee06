/*
 * Holds the bullet settings of a text paragraph and builds them from Open XML paragraph
 * properties. Apply walks the child elements in document order, and each bullet-kind element
 * replaces the kind set by earlier ones, while color, font and size elements update only their own
 * fields. Fields that the given properties do not mention keep their current values, so a second
 * Apply call layers its settings over the ones already held. Clone and the copy constructor carry
 * the settings over to a new instance.
 */
namespace A
{
    using DocumentFormat.OpenXml;
    using DocumentFormat.OpenXml.Drawing;
    using System;
    using System.Runtime.CompilerServices;

    internal class BulletFormat
    {
        private Boolean isPicture;

        private String pictureId;

        private String bulletChar;

        private TextAutoNumberSchemeValues? autoScheme;

        /// <summary>
        /// Number that auto-numbered bullets start from: 0 when the AutoNumberedBullet has no
        /// StartAt, and left as is by every other bullet kind.
        /// </summary>
        private Int32 startIndex;

        private XGD color;

        private TextFontType font;

        /// <summary>
        /// Bullet size in points, where 0 means unset. A positive value here clears SizePercent and
        /// a positive SizePercent clears this, so of the two size elements the last one wins.
        /// </summary>
        private Double size;

        private Double sizePercent;

        /// <summary>
        /// Starts with no bullet: the reference and nullable fields are null, so HasBullet is
        /// false, and both sizes are 0, meaning no size is set.
        /// </summary>
        public BulletFormat()
        {
            this.Size = 0.0;
            this.SizePercent = 0.0;
            this.StartIndex = 0;
        }

        /// <summary>
        /// Font is assigned by reference, so both instances share one TextFontType object; Color
        /// goes through source.Color.E() only when it is present.
        /// </summary>
        public BulletFormat(BulletFormat source)
        {
            this.IsPicture = source.IsPicture;
            this.PictureId = source.PictureId;
            this.BulletChar = source.BulletChar;
            this.AutoScheme = source.AutoScheme;
            this.StartIndex = source.StartIndex;
            this.Color = (source.Color != null) ? source.Color.E() : null;
            this.Font = source.Font;
            this.Size = source.Size;
            this.SizePercent = source.SizePercent;
        }

        /// <summary>
        /// An empty BulletChar still counts, so a CharacterBullet without a Char attribute still
        /// yields a bullet (see Apply).
        /// </summary>
        public Boolean HasBullet =>
            (this.BulletChar != null) || (this.AutoScheme != null) || this.IsPicture;

        public Boolean IsPicture
        {
            get => this.isPicture;
            private set => this.isPicture = value;
        }

        public String PictureId
        {
            get => this.pictureId;
            private set => this.pictureId = value;
        }

        public String BulletChar
        {
            get => this.bulletChar;
            private set => this.bulletChar = value;
        }

        public TextAutoNumberSchemeValues? AutoScheme
        {
            get => this.autoScheme;
            private set => this.autoScheme = value;
        }

        public Int32 StartIndex
        {
            get => this.startIndex;
            private set => this.startIndex = value;
        }

        public XGD Color
        {
            get => this.color;
            private set => this.color = value;
        }

        public TextFontType Font
        {
            get => this.font;
            private set => this.font = value;
        }

        public Double Size
        {
            get => this.size;
            private set => this.size = value;
        }

        public Double SizePercent
        {
            get => this.sizePercent;
            private set => this.sizePercent = value;
        }

        public BulletFormat Clone()
        {
            return new BulletFormat(this);
        }

        /// <summary>
        /// A null properties element leaves every field untouched.
        /// </summary>
        public void Apply(TextParagraphPropertiesType properties)
        {
            if (properties != null)
            {
                foreach (OpenXmlElement element in properties.Elements())
                {
                    NoBullet bullet = element as NoBullet;
                    if (bullet != null)
                    {
                        // NoBullet clears the bullet kind but leaves PictureId, so only IsPicture
                        // tells whether that id applies.
                        this.BulletChar = null;
                        this.AutoScheme = null;
                        this.IsPicture = false;
                        continue;
                    }
                    CharacterBullet characterBullet = element as CharacterBullet;
                    if (characterBullet != null)
                    {
                        // A missing Char becomes an empty string rather than null, which keeps
                        // HasBullet true.
                        this.BulletChar = characterBullet.Char ?? string.Empty;
                        this.AutoScheme = null;
                        this.IsPicture = false;
                        continue;
                    }
                    PictureBullet pictureBullet = element as PictureBullet;
                    if (pictureBullet != null)
                    {
                        this.PictureId = pictureBullet.Blip.Embed;
                        this.BulletChar = null;
                        this.AutoScheme = null;
                        this.IsPicture = true;
                        continue;
                    }
                    AutoNumberedBullet autoNumberedBullet = element as AutoNumberedBullet;
                    if (autoNumberedBullet != null)
                    {
                        this.AutoScheme = new TextAutoNumberSchemeValues?(autoNumberedBullet.Type.Value);
                        // StartAt falls back to 0 when absent.
                        this.StartIndex = (autoNumberedBullet.StartAt != null) ? autoNumberedBullet.StartAt.Value : 0;
                        this.BulletChar = null;
                        this.IsPicture = false;
                        continue;
                    }
                    BulletColor bulletColor = element as BulletColor;
                    if (bulletColor != null)
                    {
                        this.Color = new XGD(bulletColor);
                        continue;
                    }
                    BulletFont bulletFont = element as BulletFont;
                    if (bulletFont != null)
                    {
                        this.Font = bulletFont;
                        continue;
                    }
                    BulletSizePoints points = element as BulletSizePoints;
                    if (points != null)
                    {
                        // BulletSizePoints stores hundredths of a point, so Val 1200 gives Size
                        // 12.0; a missing Val keeps the previous Size.
                        this.Size = points.Val != null ? (Double)points.Val / 100.0 : this.Size;
                        // A zero Size leaves any earlier percentage in place.
                        if (this.Size > 0.0)
                        {
                            this.SizePercent = 0.0;
                        }
                        continue;
                    }
                    BulletSizePercentage percentage = element as BulletSizePercentage;
                    if (percentage != null)
                    {
                        // BulletSizePercentage stores thousandths of a percent, so Val 75000 gives
                        // 75.0 and Val 100000 gives 100.0; a missing Val keeps the previous value.
                        this.SizePercent = percentage.Val != null ? (Double)percentage.Val / 1000.0 : this.SizePercent;
                        if (this.SizePercent > 0.0)
                        {
                            this.Size = 0.0;
                        }
                    }
                }
            }
        }
    }
}
