/*
 * Defines the exception type the parameter wrappers throw, then catch and rethrow with the feature
 * name appended.
 */
using System;

namespace ThridLibray
{
    public class MyException : System.Exception
    {
        
        public MyException() : base("")
		{
		}

        public MyException(string message)
            : base(message)
        {
        }
        public MyException(string message, System.Exception inner)
            : base(message, inner)
        {
        }
    }
}
