using System.Text;

using CryptZip.ManageConnection;
using CryptZip.TimeManagement;

namespace CryptZip.ManageConnection
{
	///
	///Handles the Updating of the Secret Key.
	///
	public class UpdateSecretKey
	{
		private string _DestIPAddress;
		private string _SourceIPAddress;
		private string _NewSecretKey;
		private string _SecretKey;
		private int _TimeToWait;

		///
		///This should contain weather or nott the message was sent to the destination user.
		///
		public object Result = null;

		///
		///State of the SecretKey Updating.
		///
		public string UpdateSecretKeyState = "NoResponse";
		
		///
		///Constructor for a Secret Key Update, sent encrypted with the secret key in use.
		///
		public UpdateSecretKey(string DestIPAddress, string SourceIPAddress, string NewSecretKey, string SecretKey, int TimeToWait)
		{
			_DestIPAddress = DestIPAddress;
			_SourceIPAddress = SourceIPAddress;
			_NewSecretKey = NewSecretKey;
			_SecretKey = SecretKey;
			_TimeToWait = TimeToWait;
		}
		
		///
		///Starts The Secret Key Updating Protocol
		///
		public void StartUpdatingSecretKey()
		{
			byte[] Message = Encoding.UTF8.GetBytes(_NewSecretKey);

			ARTProtocol UpdatePacket = new ARTProtocol(ArtProtocol.SecretKeyUpdate, false, 0, _SourceIPAddress, _DestIPAddress, Message);
			UpdatePacket.EncryptAndCompressData(_SecretKey);

			//Send that bitch!
			UpdatePacket.Send();

			//Create a timemanagement object
			//then wait the correct amount of time to see a response!
			CryptZip.TimeManagement.TimeManagement tm = new CryptZip.TimeManagement.TimeManagement(0, 0, _TimeToWait);

			//start ticking
			tm.StartTicking();

			while(!tm.TimeIsUp)
			{
				//if she cries out then you gitty gitty git the bizitty whizitty!
				if(UpdateSecretKeyState == "Response")
				{
					//finish this buisness!
					return;
				}				
			}
		}
	}
}
