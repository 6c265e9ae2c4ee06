using System;

using D = DocumentFormat.OpenXml.Drawing;
using P = DocumentFormat.OpenXml.Presentation;
using W = System.Windows;
using W2D = System.Windows.Media;

namespace A
{
	/// <summary>
	/// Представляет средство чтения <see cref="P.GraphicFrame"/> из проекта PowerPoint.
	/// </summary>
	internal abstract class GraphicFramePowerPointReader : BaseShapePowerPointReader
	{
		/// <summary>
		/// URI-идентификатор данных для таблицы.
		/// </summary>
		private const string cTableDataUri = "http://schemas.openxmlformats.org/drawingml/2006/table";

		/// <summary>
		/// URI-идентификатор данных для диаграммы.
		/// </summary>
		private const string cChartDataUri = "http://schemas.openxmlformats.org/drawingml/2006/chart";

		/// <summary>
		/// Элемент, из которого выполняется чтение.
		/// </summary>
		private P.GraphicFrame mFrame;

		/// <summary>
		/// Конвертирует данные <paramref name="pData"/> в совместимую с ImageGear вектрную графику.
		/// </summary>
		/// <param name="pData">Данные, которые необходимо сконвертировать.</param>
		protected abstract void ReadData(D.GraphicData pData);

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="GraphicFramePowerPointReader"/>.
		/// </summary>
		protected GraphicFramePowerPointReader(P.GraphicFrame pFrame, PGeOfficeTheme pTheme, PGePowerPointLayoutSetting pLayoutSetting)
			: base(pTheme, pLayoutSetting)
		{
			mFrame = pFrame;
		}

		/// <summary>
		/// Указывает, является ли это средство чтения представлением <see cref="P.GraphicFrame"/>, которая пренадлежит шаблону.
		/// </summary>
		public static bool IsForPlaceholderGraphicFrame(P.GraphicFrame pGraphicFrame)
		{
			// Null-checks each level of the non-visual chain, so a frame missing any of them is
			// never treated as a placeholder.
			return pGraphicFrame.NonVisualGraphicFrameProperties != null
				&& pGraphicFrame.NonVisualGraphicFrameProperties.ApplicationNonVisualDrawingProperties != null
				&& pGraphicFrame.NonVisualGraphicFrameProperties.ApplicationNonVisualDrawingProperties.PlaceholderShape != null;
		}

		/// <summary>
		/// Создает экземпляр для чтения <paramref name="pGraphicFrame"/> в зависимости
		/// от его содержимого.
		/// </summary>
		/// <param name="pGraphicFrame">Элемент, из которого выполняется чтение.</param>
		/// <param name="pTheme">Тема PowerPoint-слайда.</param>
		/// <param name="pLayoutSetting">Параметры разметки слайда.</param>
		/// <returns>
		/// Элемент с прочитанными данными. Значение null, если чтение не поддерживается.
		/// </returns>
		public static PGeTopLevelShape Create(P.GraphicFrame pGraphicFrame, PGeOfficeTheme pTheme, PGePowerPointLayoutSetting pLayoutSetting)
		{
			// A frame without graphic data yields no shape at all.
			var data = pGraphicFrame.Graphic == null ? null : pGraphicFrame.Graphic.GraphicData;
			if (data == null)
			{
				return null;
			}

			// The URI match ignores case; only the two recognised data kinds get a reader, and
			// anything else returns null.
			if (string.Compare(data.Uri, WLD.B(20904), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return TablePowerPointReader.Create(pGraphicFrame, pTheme, pLayoutSetting);
			}
			else if (string.Compare(data.Uri, WLD.B(21013), StringComparison.OrdinalIgnoreCase) == 0)
			{
				return ChartFramePowerPointReader.Create(pGraphicFrame, pTheme, pLayoutSetting);
			}

			return null;
		}

		/// <summary>
		/// Выполняет чтение.
		/// </summary>
		protected void Create()
		{
			// A missing or empty name leaves the result's existing name unchanged.
			string name;

			if (mFrame.NonVisualGraphicFrameProperties != null)
			{
				if (mFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties != null)
				{
					name = mFrame.NonVisualGraphicFrameProperties.NonVisualDrawingProperties.Name;
					if (!string.IsNullOrEmpty(name))
					{
						mReadResult.Name = name;
					}
				}
			}

			// The transform is read before the data so subclasses can size their content from it
			// in ReadData.
			ReadNonVisualProperties(mFrame.NonVisualGraphicFrameProperties);
			ReadTransform(mFrame.Transform);

			var data = mFrame.Graphic == null ? null : mFrame.Graphic.GraphicData;
			// Without graphic data only the name, non-visual properties and transform are filled
			// in.
			if (data != null)
			{
				ReadData(data);
			}
		}
	}
}
