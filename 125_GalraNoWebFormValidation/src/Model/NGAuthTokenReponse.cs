namespace GalraNo.WebForm.Validation.Model
{
    /// <summary>
    /// Body of the OAuth token endpoint's answer; only the bearer token is read.
    /// </summary>
    public class NGAuthTokenReponse
    {
        public string access_token { get; set; }
    }
}
