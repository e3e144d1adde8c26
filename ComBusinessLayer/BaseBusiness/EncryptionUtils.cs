/*
 * Hashing and symmetric encryption helpers. They cover native calls into ByUtils.dll, an MD5 hex
 * digest, DES keyed by the static _KEY and _IV fields, and AES-128 in CBC mode with PKCS7 padding
 * keyed from a password string. DESEncode and DESDecode form a pair that read the same static key
 * and IV, so changing those fields stops earlier output from decoding. Both AES methods derive
 * their key the same way, by copying the UTF-8 password into a 16-byte buffer.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 加密公共类
    /// </summary>
    public static class EncryptionUtils
    {
        /// <summary>
        /// DES解密
        /// </summary>
        /// <returns></returns>
        [DllImport(@"ByUtils.dll")]
        public static extern StringBuilder DESryStrHexEx(StringBuilder is_LogPass, StringBuilder is_sourcekey);
        /// <summary>
        /// DES加密
        /// </summary>
        /// <returns></returns>
        [DllImport(@"ByUtils.dll")]
        public static extern StringBuilder EncryStrHexEx(StringBuilder is_LogPass, StringBuilder is_sourcekey);

        /// <summary>
        /// 读取指静脉加密狗内蕴时间
        /// </summary>
        /// <returns></returns> 
        [DllImport(@"ByUtils.dll")]
        public static extern int EMSLeftCnt(int UserID, string sPsw);

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        public static string Md5(string msg)
        {
            var md5 = MD5.Create();
            var bytes = md5.ComputeHash(Encoding.UTF8.GetBytes(msg));
            var sb = new StringBuilder();
            foreach (byte t in bytes)
            {
                // Each byte becomes two lowercase hex digits, for example 0x0A gives "0a", so the
                // 16-byte hash yields a 32-character string.
                sb.Append(t.ToString("x2"));
            }
            return sb.ToString();
        }

        /// <summary>
        /// MD5加密
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        private static string Md5Way2(string strText)
        {
            var md5 = new MD5CryptoServiceProvider();
            byte[] result = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(strText));
            return System.Text.Encoding.Default.GetString(result);

        }

        /****************DES加密与解密的***************************************************************/

        public static string _KEY = "KEY_HERE";
        /// <summary>
        /// _KEY and _IV are public and mutable, and DESEncode and DESDecode read them on every
        /// call. Their ASCII bytes must be 8 long to suit DES.
        /// </summary>
        public static string _IV = "IV__HERE";

        /// <summary>   
        /// 使用缺省密钥字符串加密string   
        /// </summary>
        public static string DESEncode(string data)
        {
            byte[] key = Encoding.ASCII.GetBytes(_KEY);
            byte[] iv = Encoding.ASCII.GetBytes(_IV);

            using (DESCryptoServiceProvider mDES2 = new DESCryptoServiceProvider())
            {
                //  取得加密后的ciphertext   
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    CryptoStream cryptStream = new CryptoStream(memoryStream, mDES2.CreateEncryptor(key, iv), CryptoStreamMode.Write);
                    // StreamWriter encodes the text with its default UTF-8 encoding, and the
                    // StreamReader in DESDecode reads it back the same way.
                    StreamWriter textWriter = new StreamWriter(cryptStream);
                    textWriter.Write(data);
                    // The writer must flush before FlushFinalBlock so that all buffered text is
                    // encrypted ahead of the final padded block.
                    textWriter.Flush();
                    cryptStream.FlushFinalBlock();
                    textWriter.Flush();
                    // GetBuffer can return more bytes than were written, so only the first Length
                    // bytes are converted to Base64.
                    return Convert.ToBase64String(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
                }
            }
        }

        /// <summary>   
        /// 使用缺省密钥字符串解密string   
        /// </summary>
        public static string DESDecode(string data)
        {
            byte[] key = Encoding.ASCII.GetBytes(_KEY);
            byte[] iv = Encoding.ASCII.GetBytes(_IV);

            byte[] byteEnc = null;

            // 将Base64 字符串转换为8位字符数组   
            try
            {
                // Maps the tokens _%_ and -%- back to / and # before Base64 decoding. Malformed
                // Base64 makes the method return null instead of throwing.
                data = data.Replace("_%_", "/");
                data = data.Replace("-%-", "#");
                byteEnc = Convert.FromBase64String(data);

            }
            catch
            {
                return null;
            }

            using (DESCryptoServiceProvider mDES2 = new DESCryptoServiceProvider())
            {
                //  取得解密后的ciphertext   
                using (CryptoStream cs = new CryptoStream(new MemoryStream(byteEnc),
                    mDES2.CreateDecryptor(key, iv), CryptoStreamMode.Read))
                {
                    StreamReader sr = new StreamReader(cs);
                    // Errors from a wrong key or damaged ciphertext are not caught here and reach
                    // the caller.
                    return sr.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// AES加密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string AESEncrypt(string text, string password, string iv)
        {
            //转换为字节数组
            byte[] encryptBytes = Encoding.UTF8.GetBytes(text);

            //创建加密对象
            var aes = new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128
            };

            //Key长度:16, 24 or 32 (128bits, 192bits or 256bits)
            //获取密钥字节数组(长度不能够够32) 密钥
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            // The key is the UTF-8 password cut or zero-padded to 16 bytes. For example, "abc"
            // fills 3 bytes and leaves 13 zeros, while a 20-byte password keeps only its first 16.
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
                len = keyBytes.Length;
            Array.Copy(pwdBytes, keyBytes, len);
            aes.Key = keyBytes;

            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            aes.IV = new byte[16];

            var resultBytes = aes.CreateEncryptor().TransformFinalBlock(encryptBytes, 0, encryptBytes.Length);
            return Convert.ToBase64String(resultBytes);
        }

        /// <summary>
        /// AES解密
        /// </summary>
        /// <param name="text"></param>
        /// <param name="password"></param>
        /// <param name="iv"></param>
        /// <returns></returns>
        public static string AESDecrypt(string text, string password, string iv)
        {
            //转换为字节数组
            byte[] encryptBytes = Convert.FromBase64String(text);

            //创建加密对象
            var aes = new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                KeySize = 128,
                BlockSize = 128
            };

            //Key长度:16, 24 or 32 (128bits, 192bits or 256bits)
            //获取密钥字节数组(长度不能够够32) 密钥
            byte[] pwdBytes = Encoding.UTF8.GetBytes(password);
            // Derives the key exactly as AESEncrypt does, so both sides must pass the same
            // password.
            byte[] keyBytes = new byte[16];
            int len = pwdBytes.Length;
            if (len > keyBytes.Length)
                len = keyBytes.Length;

            Array.Copy(pwdBytes, keyBytes, len);
            aes.Key = keyBytes;

            //获取向量字节数组(长度不能少于16)
            byte[] ivBytes = Encoding.UTF8.GetBytes(iv);
            // The IV string must encode to exactly 16 UTF-8 bytes, the block size; other lengths
            // are rejected when assigned.
            aes.IV = ivBytes;

            byte[] resultBytes = aes.CreateDecryptor().TransformFinalBlock(encryptBytes, 0, encryptBytes.Length);
            // A wrong key, IV or padding fails in TransformFinalBlock, and the exception reaches
            // the caller.
            return Encoding.UTF8.GetString(resultBytes);
        }
    }
}
