namespace Lorvetro.smSys.Plugins.Helper
{
    /// <summary>
    /// The 3DES helper of timeSys (Lorvetro.timeSys.Plugins.Helper.CryptographyHelper, compiled into this assembly), as an instance.
    /// </summary>
    public class CryptographyHelper
    {
        public string EncryptString(string inputString)
        {
            return Lorvetro.timeSys.Plugins.Helper.CryptographyHelper.EncryptString(inputString);
        }

        public string DecryptString(string inputString)
        {
            return Lorvetro.timeSys.Plugins.Helper.CryptographyHelper.DecryptString(inputString);
        }
    }
}
