/*
 * Defines the disposable editor contract used by callers: initialize once, then load, save,
 * paginate, show or hide.
 */
using System;

namespace GalraNo.HighEdit
{
    public interface IHighEditControl : IDisposable
    {
        /// <summary>
        /// The other members need this to have returned true first.
        /// </summary>
        bool Initialize();

        bool LoadDocument(string filePath);

        bool SaveDocument(string destinationPath);

        /// <summary>
        ///     Call this to paginate a HighEdit Book.
        /// </summary>
        void Paginate();

        bool LoadRichText(string filePath);

        bool SaveRichText(string destinationPath);

        bool Show();

        bool Hide();
    }
}
