namespace CryptZip
{
	///
	///Serialization class which serializes any objects.
	///
	public class Serialization
	{
		private Serialization()
		{
			//private constructor, because
			//it isn't necessary to object because all
			//methods are static
		}

		///
		///This method Serializes the passed object and returns it as an array of bytes.
		///
		public static byte[] Serialize(object o)
		{
			
			System.IO.MemoryStream ms= new System.IO.MemoryStream();
			// The object's type and every object it references must be serializable, or Serialize
			// throws.
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

			//serialize object into a stream
			bf.Serialize(ms,o);

			// ToArray copies every written byte whatever the stream's position is.
			return ms.ToArray();
		}
      
		///
		///This method Deserializes an object that is in the form of 
		///array of bytes and returns it.
		///
		public static object DeSerialize(byte[] ObjectBytes)
		{
			System.IO.MemoryStream ms= new System.IO.MemoryStream(ObjectBytes);
			System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

			//make sure the position in the stream is correct.
			ms.Position=0;

			// Returns object, so callers cast it back to the type that was serialized.
			return bf.Deserialize(ms);
		}
	}
}
