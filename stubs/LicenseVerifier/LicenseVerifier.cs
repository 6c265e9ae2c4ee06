// Stand-in for the product licence verifier: the maker's check of a licence key, of the products
// it licenses and of the users and providers it names. It is not had here and no key is made for
// it, so it verifies no key: every product is unlicensed.
namespace GalraNo.Stubs.LicenseVerifier
{
    public static class LicenseVerifier
    {
        /// <summary>
        /// Whether the key licenses the product. Always false.
        /// </summary>
        public static bool Verify(string licenseKey, string product)
        {
            return false;
        }

        /// <summary>
        /// Whether the key names this id under the product's limit. Always false.
        /// </summary>
        public static bool DetailExists(string licenseKey, string product, string limit, string id)
        {
            return false;
        }
    }
}
