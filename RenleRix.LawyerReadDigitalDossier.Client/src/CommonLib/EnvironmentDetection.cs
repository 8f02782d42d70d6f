/*
 * Reports whether Adobe Reader appears to be installed by reading the machine-wide Windows
 * Installer product keys under HKLM\SOFTWARE\Classes\Installer\Products. A first pass opens a
 * fixed list of product-code subkeys directly. Only when that finds nothing does a second pass
 * scan every product subkey for a ProductName containing "Adobe Reader". In both passes a product
 * counts only if its key has both a ProductName and a Version value. Registry errors in either
 * pass are swallowed, so the method returns false instead of throwing.
 */
namespace RenleRix.LawyerReadDigitalDossier.Client.CommonLib
{
    internal static class EnvironmentDetection
    {
        public static bool DetectionAdobeInstall()
        {
            var installed = false;

            // Product-code subkey names to try directly before the full scan; the list holds one
            // entry.
            var productCodeKeys = new[] { "68AB67CA250200007706000000000040" };
            foreach (var requiredProductCode in productCodeKeys)
            {
                try
                {
                    using (var localMachine = Microsoft.Win32.Registry.LocalMachine)
                    using (var software = localMachine.OpenSubKey("SOFTWARE", false))
                    using (var classes = software.OpenSubKey("Classes", false))
                    using (var installer = classes.OpenSubKey("Installer", false))
                    using (var products = installer.OpenSubKey("Products", false))
                    using (var key = products.OpenSubKey(requiredProductCode, false))
                    {
                        // OpenSubKey returns null for an absent product code rather than throwing,
                        // so a missing code simply moves on to the next entry.
                        if (key != null)
                        {
                            var valueNames = key.GetValueNames();

                            // Only the presence of the two value names is checked here, not their
                            // contents.
                            if (System.Array.IndexOf(valueNames, "ProductName") >= 0 &&
                                System.Array.IndexOf(valueNames, "Version") >= 0)
                            {
                                installed = true;
                                break;
                            }
                        }
                    }
                }
                catch { }
            }
            // The fallback scan runs only when no listed product code matched.
            if (!installed)
            {
                try
                {
                    using (var localMachine = Microsoft.Win32.Registry.LocalMachine)
                    using (var software = localMachine.OpenSubKey("SOFTWARE", false))
                    using (var classes = software.OpenSubKey("Classes", false))
                    using (var installer = classes.OpenSubKey("Installer", false))
                    using (var key = installer.OpenSubKey("Products", false))
                    {
                        var productCodes = key.GetSubKeyNames();
                        if (productCodes != null)
                        {
                            foreach (var code in productCodes)
                            {
                                using (var codeKey = key.OpenSubKey(code, false))
                                {
                                    // A subkey can vanish between listing and opening, which gives
                                    // null here.
                                    if (codeKey == null) continue;

                                    var valueNames = codeKey.GetValueNames();

                                    if (System.Array.IndexOf(valueNames, "ProductName") < 0)
                                        continue;

                                    var productName = (string)codeKey.GetValue("ProductName", "") ?? string.Empty;
                                    // This is a case-sensitive substring match, so "Adobe Reader
                                    // XI" matches but "Adobe Acrobat Reader DC" does not.
                                    if (productName.IndexOf("Adobe Reader") < 0)
                                        continue;

                                    if (System.Array.IndexOf(valueNames, "Version") < 0)
                                        continue;

                                    installed = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                catch { }
            }
            return installed;
        }
    }
}
