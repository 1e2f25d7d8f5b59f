/*
 * Hashes a string with MD5 and returns 32 lowercase hex characters, two per digest byte. For
 * example, byte 10 becomes "0a".
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace BrinoRen.Services.Encrypt
{
    public class Md5Encrypt : IMd5Encrypt
    {
        public async Task<string> HashMD5(string source)
        {
            using (var md5 = MD5.Create())
            {
                // Encoding.Default decides the input bytes, and its code page depends on the
                // runtime. The Task completes synchronously.
                byte[] data = md5.ComputeHash(System.Text.Encoding.Default.GetBytes(source));
                var sBuilder = new StringBuilder();

                for (var i = 0; i < data.Length; i++)
                {
                    sBuilder.Append(data[i].ToString("x2"));
                }

                return await Task.FromResult(sBuilder.ToString());
            }
        }
    }
}
