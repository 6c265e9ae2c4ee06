/*
 * Holds an API base address and an OAuth token URL as plain strings.
 */
namespace GalraNo.WebForm.Validation.Model
{
    public class CagDetails
    {
        public string ApiBaseUrl { get; set; }
        public string ApiOauthTokenUrl { get; set; }
    }
}
