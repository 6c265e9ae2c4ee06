using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Drawing;

namespace A {
  /// <summary>
  /// Class to work with bullet's properties.
  /// </summary>
  internal class PWC {
    bool isPicture;
    string pictureId;
    string bulletChar;
    TextAutoNumberSchemeValues? autoScheme;
    int startIndex;
    KAD color;
    TextFontType font;
    double size;
    double sizePercent;

    /// <summary>
    /// Initializes a new instance of the Bullet class.
    /// </summary>
    public PWC() {
      this.Size = 0;
      this.SizePercent = 0;
      this.StartIndex = 0;
    }

    /// <summary>
    /// Copy constructor.
    /// </summary>
    /// <param name="bullet">Bullet to copy.</param>
    public PWC(PWC bullet) {
      this.IsPicture = bullet.IsPicture;
      this.PictureId = bullet.PictureId;
      this.BulletChar = bullet.BulletChar;
      this.AutoScheme = bullet.AutoScheme;
      this.StartIndex = bullet.StartIndex;
      // Color is deep-copied through E. Font and PictureId are shared references.
      this.Color = bullet.Color != null ? bullet.Color.E() : null;
      this.Font = bullet.Font;
      this.Size = bullet.Size;
      this.SizePercent = bullet.SizePercent;
    }

    /// <summary>
    /// Gets a value indicating if any bullet is set.
    /// </summary>
    public bool J {
      // A bullet counts as set when any of the three kinds is present. An empty BulletChar still
      // counts as set.
      get { return this.BulletChar != null || this.AutoScheme != null || this.IsPicture; }
    }

    /// <summary>
    /// Gets a value indicating if picture is used as a bullet.
    /// </summary>
    public bool IsPicture {
      get { return this.isPicture; }
      private set { this.isPicture = value; }
    }

    /// <summary>
    /// Gets an ID of the picture used as a bullet if IsPicture is true
    /// or null if a picture is not used as a bullet.
    /// </summary>
    public string PictureId {
      get { return this.pictureId; }
      private set { this.pictureId = value; }
    }

    /// <summary>
    /// Gets a bullet character or null if the bullet style is not set.
    /// </summary>
    public string BulletChar {
      get { return this.bulletChar; }
      private set { this.bulletChar = value; }
    }

    /// <summary>
    /// Gets an auto-numbering bullet style or null if the bullet style is not set.
    /// </summary>
    public TextAutoNumberSchemeValues? AutoScheme {
      get { return this.autoScheme; }
      private set { this.autoScheme = value; }
    }

    /// <summary>
    /// Gets a start index for an auto-numbered bullet.
    /// </summary>
    public int StartIndex {
      get { return this.startIndex; }
      private set { this.startIndex = value; }
    }

    /// <summary>
    /// Gets a bullet color or null if the color is not set.
    /// </summary>
    public KAD Color {
      get { return this.color; }
      private set { this.color = value; }
    }

    /// <summary>
    /// Gets a bullet font or null if the font is not set.
    /// </summary>
    public TextFontType Font {
      get { return this.font; }
      private set { this.font = value; }
    }

    /// <summary>
    /// Gets a bullet size in points.
    /// </summary>
    public double Size {
      get { return this.size; }
      private set { this.size = value; }
    }

    /// <summary>
    /// Gets a bullet size as a percentage of the text.
    /// </summary>
    public double SizePercent {
      get { return this.sizePercent; }
      private set { this.sizePercent = value; }
    }

    /// <summary>
    /// Gets a copy of the current bullet properties.
    /// </summary>
    /// <returns>Copy of the bullet.</returns>
    public PWC K() {
      return new PWC(this);
    }

    /// <summary>
    /// Updates bullet's properties from a TextParagraphPropertiesType.
    /// </summary>
    /// <param name="paragraphProperties">Paragraph properties.</param>
    public void L(TextParagraphPropertiesType paragraphProperties) {
      if (paragraphProperties == null) {
        return;
      }

      // Elements are applied in document order, so a later bullet kind overrides an earlier one.
      // Each kind clears the others, keeping at most one active. Properties not mentioned keep
      // their inherited values, which allows layering from level to paragraph.
      foreach (OpenXmlElement bulletProperty in paragraphProperties.Elements()) {
        switch (bulletProperty) {
          // PictureId and StartIndex are not cleared here and can linger from an earlier picture
          // or numbering setting.
          case NoBullet noBullet:
            this.BulletChar = null;
            this.AutoScheme = null;
            this.IsPicture = false;
            break;
          case CharacterBullet charBullet:
            // A missing Char becomes an empty string rather than null, so J still reports a
            // bullet.
            this.BulletChar = charBullet.Char ?? string.Empty;
            this.AutoScheme = null;
            this.IsPicture = false;
            break;
          case PictureBullet picBullet:
            // This reads Blip without a null check.
            this.PictureId = picBullet.Blip.Embed;
            this.BulletChar = null;
            this.AutoScheme = null;
            this.IsPicture = true;
            break;
          case AutoNumberedBullet autoNumberedBullet:
            this.AutoScheme = (TextAutoNumberSchemeValues)autoNumberedBullet.Type;
            // When StartAt is absent, StartIndex resets to 0 instead of keeping an inherited
            // start.
            this.StartIndex = autoNumberedBullet.StartAt == null ? 0 : autoNumberedBullet.StartAt.Value;

            this.BulletChar = null;
            this.IsPicture = false;
            break;

          case BulletColor bulletColor:
            this.Color = new KAD(bulletColor);
            break;

          case BulletFont bulletFont:
            this.Font = bulletFont;
            break;

          case BulletSizePoints bulletSizePoints:
            if (bulletSizePoints.Val != null) {
              // The value is in hundredths of a point, so 1200 gives 12 pt. Only a positive size
              // clears the percentage, making the two sizes mutually exclusive.
              this.Size = bulletSizePoints.Val.Value / 100.0;
              if (this.Size > 0) {
                this.SizePercent = 0;
              }
            }
            break;

          case BulletSizePercentage bulletSizePercentage:
            if (bulletSizePercentage.Val != null) {
              // The value is in thousandths of a percent, so 100000 gives 100. A positive
              // percentage clears the absolute size.
              this.SizePercent = bulletSizePercentage.Val.Value / 1000.0;
              if (this.SizePercent > 0) {
                this.Size = 0;
              }
            }
            break;
        }
      }
    }
  }
}
