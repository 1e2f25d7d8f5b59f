/*
 * Contract for hashing a string with SHA-1, with the hash returned as a string.
 */
using System;
using System.Threading.Tasks;

namespace BrinoRen.Services.Encrypt
{
    public interface ISha1Encrypt
    {
        Task<string> HashSha1(string source);
    }
}
