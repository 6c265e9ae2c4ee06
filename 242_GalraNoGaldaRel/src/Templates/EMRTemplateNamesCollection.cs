using System.Collections.Generic;
using System.Linq;
using GalraNo.GaldaRel.Data;

namespace GalraNo.GaldaRel.Templates
{
    public class EMRTemplateName
    {
        public string Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// The EMR's templates (templates), of a type or all, whose display name begins with the
    /// filter.
    /// </summary>
    public class EMRTemplateNamesCollection : List<EMRTemplateName>
    {
        public EMRTemplateNamesCollection(ClientDatabaseConnection connection, string templateType, string nameFilter)
        {
            AddRange(connection.Select("SELECT template_id, template_display_name FROM templates WHERE (@p0 IS NULL OR template_type = @p0) AND template_display_name LIKE @p1 ORDER BY template_display_name", templateType, nameFilter + "%")
                .Select(r => new EMRTemplateName { Id = r["template_id"].GetString(), Name = r["template_display_name"].GetString() }));
        }
    }
}
