using System;

namespace CryptZip.ManageConnection
{
	///
	///This class is an Exception class used for any exceptions
	///encountered when working with the ManageConnection NameSpace
	///
	public class ConnectionException : Exception
	{
		///
		///Default Constructor for EstablishConnectionException
		///
		public ConnectionException() : base()
		{
		}

		///
		///Constructor for EstablishConnection with specified
		///Message.
		///
		public ConnectionException(string Message) : base(Message)
		{
		}
	}
}
