/*
 * An exception that carries a message text, passed straight to Exception's message.
 */
using System;

namespace BrinoRen.Exceptions
{
    public class ServiceAuthenticationException : Exception
    {
        public ServiceAuthenticationException(string content) : base(content)
        {
        }
    }
}
