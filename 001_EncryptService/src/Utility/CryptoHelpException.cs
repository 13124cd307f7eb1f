/*
 * An exception that carries only a message, handed to Exception.
 */
using System;

namespace Encrypt.Service.Utility
{
    public class CryptoHelpException : Exception
    {
        public CryptoHelpException(string message) : base(message)
        {
        }
    }
}
