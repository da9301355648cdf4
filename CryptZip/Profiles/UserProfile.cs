using System;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using System.Net;
using System.Threading;

using CryptZip.ManageConnection;

namespace CryptZip.Profiles
{
	///
	///This class represents User settings which will be used
	///by the ARTProtocol and other parts of development.
	///
	public class UserProfile
	{
		#region Private Members
		private string _UserName;
		
		private string _UserSecretKey;

		private string _UserIPAddress;

		private int _SecondsToWaitFor;

		private bool _GenerateSecretKey;

		private bool _UpdateSecretKey;

		private int _UpdateFrequency;
		#endregion

		#region Threads
		public EstablishConnection EstablishConnectionObject;

		public ReceiveConnection ReceiveConnectionObject;

		public Thread UpdaterThread;

		///
		///Secret key updates waiting for their acknowledgement, by destination IP address.
		///
		public Hashtable SecretKeyUpdates = new Hashtable();
		#endregion

		#region Public Members

		public Hashtable ConnectionList = new Hashtable();
		#endregion

		#region Constructor
		///
		///UserProfile Constructor takes 4 preliminary arguments(User Name, User Secret Key, User IPAddress, Seconds to wait for).
		///
		public UserProfile(string UserName, string UserSecretKey, string UserIPAddress, int SecondsToWaitFor)
		{
			//fill in the settings.
			_UserName = UserName;
			_UserSecretKey = UserSecretKey;
			_UserIPAddress = UserIPAddress;
			_SecondsToWaitFor = SecondsToWaitFor;
			_GenerateSecretKey = true;
			_UpdateSecretKey = false;

			//create objects you might need later
			UpdaterThread = new Thread(new ThreadStart(UpdateSecretKeysPeriodically));
		}

		///
		///UserProfile Constructor takes 3 preliminary arguments(User Name, User Secret Key, Seconds to wait for)
		///
		///NOTE: This constructor will automatically detect the User IPAddress.
		///
		public UserProfile(string UserName, string UserSecretKey, int SecondsToWaitFor)
		{
			//fill in what you can
			_UserName = UserName;
			_UserSecretKey = UserSecretKey;
			_SecondsToWaitFor = SecondsToWaitFor;
			_GenerateSecretKey = true;
			UpdaterThread = new Thread(new ThreadStart(UpdateSecretKeysPeriodically));

			//get stuff needed to fill in the IPAddress
			IPHostEntry HostInfo = Dns.GetHostByName(Dns.GetHostName());
			IPAddress[] IpAddr = HostInfo.AddressList;

			//now fill in the ip address
			_UserIPAddress = IpAddr[0].ToString();
		}
		#endregion

		#region Member Funtions

		#region Get and Set Functions

		///
		///Gets and Sets the UserName.
		///
		public string UserName
		{
			get { return _UserName; }
			
			set {_UserName = value; }
		}

        ///
        ///Gets and sets the IPAddress.
        ///
        public string UserIPAddress
        {
            get { return _UserIPAddress; }
            
            set { _UserIPAddress = value; }
        }

		///
		///Gets and sets the Users Secret Key.
		///
		public string UserSecretKey
		{
			get { return _UserSecretKey; }

			set { _UserSecretKey = value; }
		}
		
		///
		///Gets and Sets the number of seconds to wait for.
		///
		public int SecondsToWaitFor
		{
			get { return _SecondsToWaitFor; }

			set { _SecondsToWaitFor = value; }
		}

		///
		///This parameter means do you want the user to
		///randomnly generate a secret key or to use his
		///supplied one.
		///
		public bool GenerateSecretKey
		{
			get { return _GenerateSecretKey; }

			set { _GenerateSecretKey = value; }
		}

		///
		///This parameter means whether or not to schedule
		///a future secret key update.
		///
		public bool UpdateSecretKey
		{
			get { return _UpdateSecretKey; }

			set { _UpdateSecretKey = value; }
		}

		///
		///Update frequency in minutes
		///
		public int UpdateFrequency
		{
			get { return _UpdateFrequency; }

			set { _UpdateFrequency = value; }
		}
		#endregion

		///
		///Checks the connection list to see if a TermnialProfile is present.
		///Returns true if so and false otherwise
		///
		public bool Contains(string DestIPAddress)
		{
			return ConnectionList.Contains(DestIPAddress);
		}

		///
		///Adds a Terminal Profile to the Hashtable
		///
		public void AddTerminalProfile(TerminalProfile Terminal)
		{
			//first make sure that the profile does not exist in the list
			if(!ConnectionList.Contains(Terminal.DestIPAddress))
			{
				ConnectionList.Add(Terminal.DestIPAddress, Terminal);
			}
		}

		///
		///Retrievs a TerminalProfile.
		///
		///Returns a null reference if the TerminalProfile was not
		///located.
		///
		public TerminalProfile GetTerminalProfile(string DestIPAddress)
		{
			//see if the terminal profile exists
			IDictionaryEnumerator TerminalEnum = ConnectionList.GetEnumerator();

			while(TerminalEnum.MoveNext())
			{
				//see if the profile you are looking for is the current profile
				if(DestIPAddress == (string)TerminalEnum.Key)
				{
					//if it is then return it
					return (TerminalProfile)TerminalEnum.Value;
				}
			}
			
			//if we get here then the profile was not found.
			return null;

		}

		///
		///Gets the current State of a connection to a terminal
		///profile
		///
		public string GetConnectionState(string DestIPAddress)
		{
			//first see if the dest ip address exists
			if(ConnectionList.Contains(DestIPAddress))
			{
				//the item exists with the connection so return the state of the connection
				return GetTerminalProfile(DestIPAddress).ConnectionState;
			}

			//if the dest IP address does not exist then return null.
			return null;
		}

		///
		///Sets a connection state of an existing TerminalProfile
		///
		public void SetConnectionState(string DestIPAddress, EstablishConnection.EstablishConnectionState UpdatedState)
		{
			//first see if the dest ip address exist
			if(ConnectionList.Contains(DestIPAddress))
			{
				//get an enumerator
				IDictionaryEnumerator TerminalEnum = ConnectionList.GetEnumerator();

				while(TerminalEnum.MoveNext())
				{
					//see if the current key is the same then this is the
					//TerminalProfile we are looking for
					if(DestIPAddress == (string)TerminalEnum.Key)
					{
						//once he is found we will update the status
						((TerminalProfile)TerminalEnum.Value).ConnectionState = UpdatedState.ToString();

						//then return
						return;
					}
				}
			}
		}

		///
		///Set destination secret key
		///
		public void SetTerminalSecretKey(string DestIPAddress, string TerminalSecretKey)
		{
			//see if the destination ip address is in the list
			//if it is then carry on
			if(ConnectionList.Contains(DestIPAddress))
			{
				//now get the enumerator
				IDictionaryEnumerator TerminalEnum = ConnectionList.GetEnumerator();

				while(TerminalEnum.MoveNext())
				{
					//now that we have the enum,  we will keep getting the
					//next element,  until of course we come to the correct element
					//which means that the key will be correct
					if(DestIPAddress == (string)TerminalEnum.Key)
					{
						//Now that we found the correct
						//terminal to update the secret key for,
						//update it
						((TerminalProfile)TerminalEnum.Value).DestSecretKey = TerminalSecretKey;

						//now return
						return;
					}
				}
			}
		}

		///
		///Gets a destinations secret key.
		///
		public string GetTerminalSecretKey(string DestIPAddress)
		{
			//first see if the terminal exists
			if(ConnectionList.Contains(DestIPAddress))
			{
				//if it does then return it
				return GetTerminalProfile(DestIPAddress).DestSecretKey;
			}
			else
			{
				//otherwise return null
				return null;
			}
		}

		///
		///This method updates all the secret keys,
		///for all the hashtable objects.
		///
		public void UpdateSecretKeys()
		{
			//first make sure that there is at least one thing in the hashtable
			if(ConnectionList.Count > 0)
			{
				//if there is then create a random number
				byte[] NumArr = new byte[128];

				//now create a random number generator
				RNGCryptoServiceProvider RandNumGen = new RNGCryptoServiceProvider();

				//generate the random number
				RandNumGen.GetNonZeroBytes(NumArr);

				//convert the bytes into a string
				string RandNum = Convert.ToBase64String(NumArr);
				
				//now for each of the element in the hashtable
				//update the secret key
				//go through a copy, since terminals may come and go meanwhile
				IDictionaryEnumerator UpdateSecretKeyEnum = ((Hashtable)ConnectionList.Clone()).GetEnumerator();

				while(UpdateSecretKeyEnum.MoveNext())
				{
					if(((TerminalProfile)UpdateSecretKeyEnum.Value).ConnectionState == EstablishConnection.EstablishConnectionState.ConnectionEstablished.ToString())
					{
						// lock the hastable to prevent anyone from instantiaiting these objects now
						lock(UpdateSecretKeyEnum.Value)
						{
							string DestIPAddress = (string)UpdateSecretKeyEnum.Key;
							CryptZip.ManageConnection.UpdateSecretKey objUpdateSecretKey = new CryptZip.ManageConnection.UpdateSecretKey(DestIPAddress, 
								UserIPAddress, RandNum, GetTerminalSecretKey(DestIPAddress), 60);

							//send the new key and wait for the terminal to acknowledge it
							SecretKeyUpdates[DestIPAddress] = objUpdateSecretKey;
							objUpdateSecretKey.StartUpdatingSecretKey();
							SecretKeyUpdates.Remove(DestIPAddress);

							//the terminal uses the new key once it has answered
							if(objUpdateSecretKey.UpdateSecretKeyState == "Response")
								SetTerminalSecretKey(DestIPAddress, RandNum);
						}
					}
				}
			}
		}

		///
		///Updates all the secret keys every UpdateFrequency minutes
		///while UpdateSecretKey is on.
		///
		public void UpdateSecretKeysPeriodically()
		{
			while(true)
			{
				Thread.Sleep(UpdateFrequency * 60000);

				if(UpdateSecretKey)
					UpdateSecretKeys();
			}
		}

		///
		///Simple Helper Method to return value of Hashtable Object
		///
		private object GetHashtableObject(Hashtable HashTable, object Key)
		{
			//first get an enumerator
			IDictionaryEnumerator HashTableEnum = HashTable.GetEnumerator();

			object ReturnObject = null;

			while(HashTableEnum.MoveNext())
			{
				if(HashTableEnum.Key == Key)
				{
					ReturnObject = HashTableEnum.Value;
					break;
				}
			}

			return ReturnObject;
		}

		#endregion
		
	}
}
