/*
 * Hashes a string's UTF-8 bytes with SHA-1 and returns the 20-byte digest as Base64. The result is
 * always 28 characters, ending in one "=".
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace BrinoRen.Services.Encrypt
{
    public class Sha1Encrypt : ISha1Encrypt
    {
        public async Task<string> HashSha1(string source)
        {
            using (var sha1 = new SHA1CryptoServiceProvider())
            {
                sha1.ComputeHash(Encoding.UTF8.GetBytes(source));
                return await Task.FromResult(Convert.ToBase64String(sha1.Hash));
            }
        }
    }
}
