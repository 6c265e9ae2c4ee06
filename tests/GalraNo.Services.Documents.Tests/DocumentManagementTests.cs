using System;
using System.Linq;
using GalraNo.Contract.Api.DocumentManagement;
using Xunit;

namespace GalraNo.Services.Documents.Tests
{
    public class DocumentManagementTests
    {
        [Fact]
        public void ViewCategoriesLeaveOutDeletedOnesInNameOrder()
        {
            DocumentsHost.NewDatabase();
            var scans = Guid.NewGuid();
            DocumentsHost.Execute("INSERT INTO view_categories_mstr (cat_desc, cat_id, delete_ind) VALUES (@p0, @p1, 'N')", "Scans", scans);
            DocumentsHost.Execute("INSERT INTO view_categories_mstr (cat_desc, cat_id, delete_ind) VALUES (@p0, @p1, 'Y')", "Old", Guid.NewGuid());
            DocumentsHost.Execute("INSERT INTO view_categories_mstr (cat_desc, cat_id, delete_ind) VALUES (@p0, @p1, 'N')", "Letters", Guid.NewGuid());

            ViewCategory[] categories = null;
            DocumentsHost.Hosted<IDocumentManagementManager>(DocumentsHost.Base + "0/GalraNo/DocumentManagementManager",
                manager => categories = manager.GetViewCategories().ToArray());

            Assert.Equal(new[] { "Letters", "Scans" }, categories.Select(c => c.Name));
            Assert.Equal(scans, categories[1].CategoryId);
        }
    }
}
