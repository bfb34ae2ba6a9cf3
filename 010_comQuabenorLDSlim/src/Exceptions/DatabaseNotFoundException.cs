/*
 * Exception that only forwards its message to the base Exception constructor.
 */
using System;

namespace com.Quabenor.LDSlim.Exceptions
{
    public class DatabaseNotFoundException : Exception
    {
        public DatabaseNotFoundException(string Message) :
            base(Message)
        { 
        }
    }
}
