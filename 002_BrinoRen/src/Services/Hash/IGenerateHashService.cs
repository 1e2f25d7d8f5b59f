/*
 * Builds, from a block ID and trip ID, the string that callers then hash with MD5.
 */
using System;

namespace BrinoRen.Services.Hash
{
    public interface IGenerateHashService
    {
        string GenerateHash(string blockID, string tripID);
    }
}
