/*
 * Produces a one-off token: a cryptographically random integer is written as decimal text, hashed
 * with SHA-512, and each hash byte is written as a decimal number followed by the letter O.
 * GetSecurity chains GetRandomValue into HashEncoding, and neither keeps state.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace NetDiskPRJ.Common.DEncrypt
{
    /// <summary>
    /// 采用预加响应处理的非对称处理方式
    /// </summary>
    public class HashEncode
    {
        public HashEncode()
        { }
        /// <summary>
        /// 得到预加密的内容
        /// </summary>
        /// <returns></returns>
        public static string GetSecurity()
        {
            return HashEncoding(GetRandomValue());
        }

        /// <summary>
        /// 获取[1,int.maxValue)随机数
        /// </summary>
        /// <returns></returns>
        public static string GetRandomValue()
        {
            //使用加密随机数生成器
            byte[] randomBytes = new byte[4];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                rng.GetBytes(randomBytes);
            }
            // Masking clears the sign bit, giving 0 to int.MaxValue; the modulo and +1 then give 1
            // to int.MaxValue − 1, so a masked 0 becomes 1.
            int value = (BitConverter.ToInt32(randomBytes, 0) & int.MaxValue) % (int.MaxValue - 1) + 1;
            return value.ToString();
        }
        /// <summary>
        /// 算法加密方式采用hash值加密
        /// </summary>
        /// <param name="Security"></param>
        /// <returns></returns>
        public static string HashEncoding(string Security)
        {
            byte[] hashValue;
            //取得默认未加密字符串
            UnicodeEncoding textConverter = new UnicodeEncoding();
            // The text is encoded as UTF-16, so the hash differs from a hash of the same text's
            // UTF-8 bytes.
            byte[] textBytes = textConverter.GetBytes(Security);
            //采用 SHA512 hash值加密方式
            SHA512Managed sha512 = new SHA512Managed();
            hashValue = sha512.ComputeHash(textBytes);
            Security = "";
            //获取hash后的每位字节值
            foreach (byte b in hashValue)
            {
                // SHA-512 gives 64 bytes, and each becomes its decimal value plus O, so bytes 5
                // and 200 give "5O200O" and the result length varies.
                Security = Security + b + "O";
            }

            return Security;
        }
    }
}
