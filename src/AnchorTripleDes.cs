namespace MShapeGUI
{

	using System;
	using System.Text;
	using System.Security.Cryptography;
	using IO = System.IO;

	public class AnchorTripleDES
	{
		/// <summary>
		/// Builds a 24-byte key from a Fibonacci-like run seeded 0, 1, adding login character i to
		/// byte i for i from 2 below the login length. Bytes wrap modulo 256 and each character
		/// keeps only its low byte, so login characters 0, 1 and past 23 never count. A null login
		/// throws.
		/// </summary>
		public static byte[] Getkey(String UserLogin)
		{
			int	i;
			byte[] key = null;
			int key_size = 24;
			key = new byte[key_size];
			key[0] = 0;
			key[1] = 1;
			int nbchar = UserLogin.Length;
			
			for(i=2; i<key_size; i++)
			{
				key[i] = (byte)(key[i-1] + key[i-2]);
				
				if(i<nbchar)
				{
					key[i] += (byte)UserLogin[i];
				}
			}

			return key;
		}
		
		/// <summary>
		/// Always the same eight bytes: 0, 1, 1, 2, 3, 5, 8, 13. All are below 128, so ASCII
		/// encoding keeps them unchanged.
		/// </summary>
		public static byte[] Getiv()
		{
			char []cartable = null;
			int i;
			int iv_size = 8;
			cartable = new char[iv_size];
			cartable[0] = (char)0;
			cartable[1] = (char)1;
			for(i=2; i<iv_size; i++)
			{
				cartable[i] = (char)(cartable[i-1] + cartable[i-2]);
			}
			
			ASCIIEncoding ascii = new ASCIIEncoding();
			byte [] iv = ascii.GetBytes(cartable,0,iv_size);
			return iv;
		}
		
		//-----------------------------------------------------
		
		
		
		// the TripleDES object.
		private TripleDESCryptoServiceProvider m_des;
		
		private UTF8Encoding m_utf8;
		
		// a key you supply and is kept locally
		private byte[] m_key;
		
		// an initialization vector you supply and is kept locally
		private byte[] m_iv;


		public AnchorTripleDES(byte[] key,
								byte[] iv)
		{
			m_des = new TripleDESCryptoServiceProvider();
			m_utf8 = new UTF8Encoding();
			m_key = key;
			m_iv = iv;
		}

		/// <summary>
		/// Each call builds a fresh encryptor from the same key and IV, so equal text always gives
		/// equal Base64 output.
		/// </summary>
		public String Encrypt(String text)
		{
			byte[] input=null;
 			byte[] output=null;
			input = m_utf8.GetBytes(text);
			output = Transform(input, m_des.CreateEncryptor(m_key, m_iv));		
			String output2 = Convert.ToBase64String(output);
			return(output2);
		}

		public byte[] Encrypt(byte[] input)
		{
			byte[] output = Transform(input, m_des.CreateEncryptor(m_key, m_iv));
			return(output);
		}

		public String Decrypt(String text)
		{
			byte[] input=null;
			byte[] output=null;
			// Throws FormatException for text that is not Base64.
			input = Convert.FromBase64String(text);
			output = Transform(input, m_des.CreateDecryptor(m_key, m_iv));
			String output2 = m_utf8.GetString(output);
			return(output2);
		}

		public byte[] Decrypt(byte[] input)
		{
			byte[] output = Transform(input, m_des.CreateDecryptor(m_key, m_iv));
			return(output);
		}
		
		private byte[] Transform(byte[] input,
			                    ICryptoTransform CryptoTransform)
		{
			// create the necessary streams
			IO.MemoryStream memStream=null;
			memStream = new IO.MemoryStream();
			CryptoStream cryptStream=null;
			cryptStream = new CryptoStream(memStream, CryptoTransform, CryptoStreamMode.Write);
			try
			{
				// transform the bytes as requested
				cryptStream.Write(input, 0, input.Length);
				// Skipping the final block makes empty input give empty output, both ways.
				if (input.Length > 0)
				{
					// When decrypting, bad padding or a wrong key throws here.
					cryptStream.FlushFinalBlock(); 
				}
				// Read the memory stream and convert it back into byte array
				memStream.Position = 0;
				byte[] result = memStream.ToArray();
				// close and release the streams
				memStream.Close();
				// Closing would flush a final block, so an empty input leaves the CryptoStream
				// open.
				if (input.Length > 0)
				{
					cryptStream.Close();
				}
				// hand back the transformed buffer
				return result;
			}
			finally
			{
				// released also when the data does not decrypt, or is empty
				memStream.Close();
				CryptoTransform.Dispose();
			}
		}
	}
}
