using System.Collections.Generic;

namespace A
{
	/// <summary>
	/// Возвращает информацию о доступных ресурсах для страниц печати.
	/// </summary>

	internal class PGeOfficeResourceInitializer
	{
		// Размер страницы.
		private DocumentFormat.OpenXml.Wordprocessing.PageSize m_PageSize;
		// Свойства печатной страницы документа.
		private DocumentFormat.OpenXml.Wordprocessing.PageMargin m_PageMargin;
		// Схема для цвета.
		private List<XXC.VXC<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues,
			DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>> m_ColorSchemeMapping;
		// Размер страницы задаваемый пользователем (Используется только для шаблонов и слайдов).
		private XXC.VXC<double, double> m_UserPageSize;

		/// <summary>
		/// Инициализирует новый экземпляр <see cref="PGeOfficeResourceInitializer"/>.
		/// </summary>
		public PGeOfficeResourceInitializer()
		{
		}

		/// <summary>
		/// Размер страницы задаваемый в ресурсах.
		/// </summary>
		public DocumentFormat.OpenXml.Wordprocessing.PageSize PageSize
		{
			get
			{
				return m_PageSize;
			}
			set
			{
				m_PageSize = value;
			}
		}

		/// <summary>
		/// Размер страницы задаваемый пользователем (Используется только для шаблонов и слайдов).
		/// </summary>
		public XXC.VXC<double, double> UserPageSize
		{
			get
			{
				return m_UserPageSize;
			}
			set
			{
				m_UserPageSize = value;
			}
		}

		/// <summary>
		/// Свойства печатной страницы документа.
		/// </summary>
		public DocumentFormat.OpenXml.Wordprocessing.PageMargin PageMargin
		{
			get
			{
				return m_PageMargin;
			}
			set
			{
				m_PageMargin = value;
			}
		}

		/// <summary>
		/// Схема для цвета.
		/// </summary>
		public List<XXC.VXC<DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues,
			DocumentFormat.OpenXml.Wordprocessing.ThemeColorValues>> ColorSchemeMapping
		{
			get
			{
				return m_ColorSchemeMapping;
			}
			set
			{
				m_ColorSchemeMapping = value;
			}
		}

		/// <summary>
		/// Очищает внутренний список ресурсов.
		/// </summary>
		public void Clear()
		{
			// Every resource is reset to null, so callers must handle null properties after Clear.
			this.PageSize = null;
			this.UserPageSize = null;
			this.PageMargin = null;
			this.ColorSchemeMapping = null;
		}
	};
}
