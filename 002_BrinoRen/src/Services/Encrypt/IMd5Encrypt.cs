/*
 * Contract for hashing a string with MD5, with the hash returned as a string.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.Encrypt
{
    public interface IMd5Encrypt
    {
        Task<string> HashMD5(string source);
    }
}
