/*
 * Encrypts strings to Base64 text and back with Triple DES, using one static 24-byte key shared by
 * both methods. Each call builds and disposes its own provider, so no state survives between
 * calls. Text decrypts only with the same key, ECB mode and PKCS7 padding it was encrypted with.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Lorvetro.timeSys.Plugins.Helper
{
    /// <summary>
    /// 加解密帮助类
    /// </summary>
    public class CryptographyHelper
    {
        #region 私有属性
        /// <summary>
        /// 加密KEY
        /// </summary>
        private static readonly byte[] key = new byte[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 }; // placeholder
        #endregion
        #region 加密解密工具方法
        /// <summary>
        /// 利用3DES加密算法对字符串进行加密
        /// </summary>
        /// <param name="inputString">待加密字符串</param>
        /// <returns>加密后字符串</returns>
        public static string EncryptString(string inputString)
        {
            string outputString = string.Empty;
            // Null or empty input returns an empty string and nothing is encrypted.
            if (!string.IsNullOrEmpty(inputString))
            {
                using (TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider())
                {
                    tripleDes.Key = key;
                    // ECB uses no IV, so with this key the same input always gives the same
                    // output.
                    tripleDes.Mode = CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;
                    byte[] sourceArray = Encoding.UTF8.GetBytes(inputString);
                    ICryptoTransform transform = tripleDes.CreateEncryptor();
                    // PKCS7 pads to the 8-byte block. 5 UTF-8 bytes become 8 encrypted bytes and
                    // 12 Base64 characters, while exactly 8 bytes gain a whole pad block and
                    // become 16 bytes and 24 characters.
                    outputString = Convert.ToBase64String(transform.TransformFinalBlock(sourceArray, 0, sourceArray.Length));
                }
            }
            return outputString;
        }
        /// <summary>
        /// 利用3DES加密算法对字符串进行解密
        /// </summary>
        /// <param name="inputString">待解密字符串</param>
        /// <returns>解密后字符串</returns>
        public static string DecryptString(string inputString)
        {
            string outputString = string.Empty;
            if (!string.IsNullOrEmpty(inputString))
            {
                using (TripleDESCryptoServiceProvider tripleDes = new TripleDESCryptoServiceProvider())
                {
                    tripleDes.Key = key;
                    tripleDes.Mode = CipherMode.ECB;
                    tripleDes.Padding = PaddingMode.PKCS7;
                    // Input that is not valid Base64 throws FormatException here. Data from
                    // another key or damaged data fails in TransformFinalBlock, typically with
                    // CryptographicException at the padding check.
                    byte[] sourceArray = Convert.FromBase64String(inputString);
                    ICryptoTransform transform = tripleDes.CreateDecryptor();
                    byte[] destinationArray = transform.TransformFinalBlock(sourceArray, 0, sourceArray.Length);
                    outputString = Encoding.UTF8.GetString(destinationArray);
                }
            }
            return outputString;
        }
        #endregion
    }
}
