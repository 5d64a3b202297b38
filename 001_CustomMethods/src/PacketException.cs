/*
 * Defines an application exception type with the three usual constructors: empty, with a message,
 * and with a message plus an inner exception.
 */
using System;

class PacketException : ApplicationException
{
    public PacketException() { }
    public PacketException(string message) : base(message) { }
    public PacketException(string message, Exception innerException)
        : base(message, innerException) { }
}
