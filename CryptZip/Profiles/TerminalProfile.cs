namespace CryptZip.Profiles
{
	///
	///This class represents the Settings for
	///a Destination user. 
	///
	///This class is used in conjuntion with the UserProfile class.
	///
	public class TerminalProfile
    {
		#region Private Members
		/// <summary>
		/// The constructor never sets this, so DestSecretKey stays null until a caller assigns it.
		/// </summary>
		private string _DestSecretKey;
		private string _DestIPAddress;
		/// <summary>
		/// Kept as free text with no check, so any string, null included, is accepted.
		/// </summary>
		private string _ConnectionState;
		#endregion

		#region Constructors
		//constructor
		public TerminalProfile(string ConnectionState,string DestIPAddress)
		{
			_ConnectionState = ConnectionState;
			_DestIPAddress = DestIPAddress;
		}
		#endregion

		#region Public Member Functions
		///
		///Gets and Sets Destination IP address.
		/// 
		public string DestIPAddress
		{
			get { return _DestIPAddress; }

			set { _DestIPAddress = value; }
		}

		///
		///Gets and Sets a Destination Secret Key
		///
		public string DestSecretKey
		{
			get { return _DestSecretKey; }

			set { _DestSecretKey = value; }
		}
		
		///
		///Gets and Sets the Connection State.
		///
		public string ConnectionState
		{
			get { return _ConnectionState; }

			set { _ConnectionState = value; }
		}

		#endregion
	}
}
