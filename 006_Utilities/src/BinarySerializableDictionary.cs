using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Utilities
{
    [Serializable]
    public class BinarySerializableDictionary<TKey,TValue> : Dictionary<TKey, TValue>, ISerializable
    {
        string _fileName = "BinarySerializableDictionary";

        /// <summary>
        /// Version of this object.
        /// Bump this when changes to the element structure are made.
        /// </summary>
        private int _objectVersion = 0; 

        public BinarySerializableDictionary()
        {
        }

        

		public BinarySerializableDictionary( SerializationInfo info, 
                                    StreamingContext ctxt )
        {
			// We can't do base( info, ctxt );
            int iValues = info.MemberCount / 2;
            TKey tKey;
            TValue tValue;
            try
            {
                // This may fail if the SonoArray is created without this array element.
                // This would mean the file was saved with element version 0.
                this._objectVersion = (int)info.GetValue("Version", typeof(int));
            }
            catch
            {
                // In this case we just say this is objectVersion 0. 
                this._objectVersion = 0;
            }

			for ( int i = 0; i < iValues; i++ )
            {
                tKey = (TKey)info.GetValue("Key" + i, typeof(TKey));
                tValue = (TValue)info.GetValue("Value" + i, typeof(TValue));
                base.Add(tKey, tValue);
            }

        }

        public BinarySerializableDictionary(string fileName)
        {
            _fileName = fileName;
        }


        public override  void GetObjectData( SerializationInfo info, 
                                    StreamingContext ctxt)
        {
            int i = 0;
            this._objectVersion = 0;
            info.AddValue("Version", this._objectVersion);
            TValue tValue;
            foreach (TKey k in this.Keys)
            {
                tValue = base[k];
                info.AddValue("Key" + i, k);
                info.AddValue("Value" + i, tValue);
                i++;
            }
        }

		/// <summary>
		/// Serializing a dictionary to binary
		/// </summary>
		/// <param name="filename"></param>
		/// <returns></returns>
		public bool Save(string filename)
		{
			try
			{
				// Create an instance of the formatter class.
				BinaryFormatter binFormatter = new BinaryFormatter();
				Stream stream = File.Open(filename, FileMode.Create);
				
				// Serialize the object to the stream
				binFormatter.Serialize(stream, this);
				stream.Close();
			}
			catch (Exception ex)
			{
				throw new Exception("Unable to save BinarySerializableDictionary to " + filename + ".", ex);
			}

			return true;
		}

		public bool Save()
		{
			return Save(_fileName);
		}

		/// <summary>
		/// Deserializing a dictionary from binary file
		/// </summary>
		/// <returns></returns>
		public BinarySerializableDictionary<TKey, TValue> Load(string filename)
		{
			BinarySerializableDictionary<TKey, TValue> btd = null;

			try
			{
				BinaryFormatter binFormatter = new BinaryFormatter();
				Stream stream = File.Open(filename, FileMode.Open);

				// Deserialize the object from the stream
				btd = (BinarySerializableDictionary<TKey,TValue>)binFormatter.Deserialize(stream);
				stream.Close();
			}

            catch (Exception ex)
            {
                if (!ex.Message.Contains("Could not find file"))
                {
                    throw new Exception("Unable to Load BinarySerializableDictionary from " + filename + ".", ex);
                }
            }

			return btd;
		}

		public BinarySerializableDictionary<TKey, TValue> Load()
		{
			return Load(_fileName);
		}

		public TValue[] ToArray()
		{
			TValue[] itemsArray = new TValue[Values.Count];
			int index = 0;
			foreach (TValue item in Values)
			{
				itemsArray[index] = item;
				index++;
			}

			return itemsArray;
		}
    }
}
