using System.IO;

using D = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;

using W = System.Windows;
using W2D = System.Windows.Media;

namespace A
{
	/// <summary>
	/// Представляет средство чтения <see cref="P.Picture"/> из проекта PowerPoint.
	/// </summary>
	internal class PicturePowerPointReader : BaseShapePowerPointReader
	{
		/// <summary>
		/// Элемент, из которого выполняется чтение.
		/// </summary>
		private P.Picture mPicture;

		/// <summary>
		/// Указывает, является ли это средство чтения представлением <see cref="P.Picture"/>, которая пренадлежит шаблону.
		/// </summary>
		public static bool IsForPlaceholderPicture(P.Picture pPicture)
		{
			// Null-checks each level of the non-visual chain, so a picture missing any of those
			// elements is never treated as a placeholder.
			return pPicture.NonVisualPictureProperties != null
				&& pPicture.NonVisualPictureProperties.ApplicationNonVisualDrawingProperties != null
				&& pPicture.NonVisualPictureProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
		}

		/// <summary>
		/// Создает экземпляр <see cref="PicturePowerPointReader"/> и возвращает результат
		/// чтения <paramref name="pPicture"/>.
		/// </summary>
		/// <param name="pPicture">Элемент, из которого выполняется чтение.</param>
		/// <param name="pTheme">Тема PowerPoint-слайда.</param>
		/// <param name="pLayoutSetting">Параметры разметки слайда.</param>
		/// <returns>
		/// Элемент с прочитанными данными.
		/// </returns>
		public static PGeTopLevelShape Create(
			P.Picture pPicture,
			PGeOfficeTheme pTheme,
			PGePowerPointLayoutSetting pLayoutSetting)
		{
			// The constructor only stores inputs; all reading happens in Create, and the caller
			// gets the accumulated result.
			var reader = new PicturePowerPointReader(pPicture, pTheme, pLayoutSetting);
			reader.Create();
			return reader.mReadResult;
		}

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="PicturePowerPointReader"/>.
		/// </summary>
		private PicturePowerPointReader(P.Picture pPicture, PGeOfficeTheme pTheme, PGePowerPointLayoutSetting pLayoutSetting)
			: base(pTheme, pLayoutSetting)
		{
			mPicture = pPicture;
		}

		/// <summary>
		/// Выполняет чтение.
		/// </summary>
		private void Create()
		{
			// A missing or empty name leaves the result's existing name unchanged.
			string name;

			if (mPicture.NonVisualPictureProperties != null)
			{
				if (mPicture.NonVisualPictureProperties.NonVisualDrawingProperties != null)
				{
					name = mPicture.NonVisualPictureProperties.NonVisualDrawingProperties.Name;
					if (!string.IsNullOrEmpty(name))
					{
						mReadResult.Name = name;
					}
				}
			}

			// Properties and style are read before the image, so ShapeTransform is set when its
			// bounding box is used to size the bitmap.
			ReadNonVisualProperties(mPicture.NonVisualPictureProperties);
			ReadStyle(mPicture.ShapeStyle);
			ReadShapeProperties(mPicture.ShapeProperties, false);
			LocalInitialize();

			// A missing fill, blip or image part returns early and leaves a shape with properties
			// but no image.
			P.BlipFill blipFill = mPicture.BlipFill;
			if (blipFill == null)
			{
				return;
			}

			if (blipFill.Blip == null)
			{
				return;
			}

			// Only an image part is accepted; a relationship to any other part type returns
			// without an image.
			var imagePart = mDocument.GetPartById(blipFill.Blip.Embed) as DocumentFormat.OpenXml.Packaging.ImagePart;
			if (imagePart == null)
			{
				return;
			}

			// The bounding box size is truncated to whole pixels by the int cast, e.g. 120.9
			// becomes 120.
			ImGearDIB pDIB = ImGearDIB.Create(mDocument.Document,
				imagePart.GetStream(),
				(int)ShapeTransform.BoundingBox.Width,
				(int)ShapeTransform.BoundingBox.Height,
				blipFill,
				mDocument.RenderOptions);

			if (pDIB == null)
			{
				return;
			}

			// Offset and bounding box origin are both set so the bitmap lands at the shape's
			// top-left corner on the slide.
			pDIB.OffsetX = pDIB.BoundingBox.Left = ShapeTransform.BoundingBox.Left;
			pDIB.OffsetY = pDIB.BoundingBox.Top = ShapeTransform.BoundingBox.Top;

			mReadResult.SetShape(pDIB);
		}
	}
}
