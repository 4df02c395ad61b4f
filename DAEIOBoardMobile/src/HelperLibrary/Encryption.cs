using System;
using System.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace HelperLibrary
{
    /// <summary>
    /// This class provides encryption functionalities
    /// using the TripleDES cryptographic algorithm.
    /// </summary>
    public class Encryption
    {
        private byte[] Key;
        private byte[] IV;

        public Encryption(byte[] Key, byte[] IV)
        {
            this.Key = Key;
            this.IV = IV;
        }

        /// <summary>
        /// This method encrypts a UTF 8 string using the 
        /// TripleDES cryptographic algorithm
        /// </summary>
        /// <param name="plainText"> The string to be encrypted </param>
        /// <returns>An array of bytes containing the encrypted string</returns>
        public byte[] Encrypt(string plainText)
        {
            UTF8Encoding UTFEncoder = new UTF8Encoding();
            byte[] inputInBytes = UTFEncoder.GetBytes(plainText);


            TripleDESCryptoServiceProvider cryptoProvider = new TripleDESCryptoServiceProvider();
            ICryptoTransform encryptor = cryptoProvider.CreateEncryptor(Key, IV);
            MemoryStream memStream = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(memStream, encryptor, CryptoStreamMode.Write);

            cryptStream.Write(inputInBytes, 0, inputInBytes.Length);
            cryptStream.FlushFinalBlock();

            memStream.Position = 0;
            byte[] encryptedBytes = new Byte[memStream.Length];
            memStream.Read(encryptedBytes, 0, (int)memStream.Length);
            cryptStream.Close();

            return encryptedBytes;
        }

        /// <summary>
        ///This method decrypts a byte array using the 
        ///TripleDES cryptographic algorithm
        /// </summary>
        /// <param name="inputInBytes">The encrypted text in byte form</param>
        /// <returns>The decrypted text in a string format</returns>
        public string Decrypt(byte[] inputInBytes)
        {
            TripleDESCryptoServiceProvider cryptoProvider = new TripleDESCryptoServiceProvider();
            ICryptoTransform decryptor = cryptoProvider.CreateDecryptor(Key, IV);
            MemoryStream memStream = new MemoryStream();
            CryptoStream cryptStream = new CryptoStream(memStream, decryptor, CryptoStreamMode.Write);

            cryptStream.Write(inputInBytes, 0, inputInBytes.Length);
            cryptStream.FlushFinalBlock();

            memStream.Position = 0;
            byte[] decryptedBytes = new Byte[memStream.Length];
            memStream.Read(decryptedBytes, 0, (int)memStream.Length);
            cryptStream.Close();
            UTF8Encoding UTFDecoder = new UTF8Encoding();

            return UTFDecoder.GetString(decryptedBytes, 0, decryptedBytes.Length);
        }
    }
}
