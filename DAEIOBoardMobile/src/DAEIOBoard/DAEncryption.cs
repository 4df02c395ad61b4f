/*
 * Wraps a single TripleDES helper built from a fixed key and IV. DAWebService uses it to encrypt
 * outgoing SQL text to bytes and to decrypt reply bytes back to text with matching settings.
 */
namespace DAEIOBoard
{
    public class DAEncryption
    {
        HelperLibrary.Encryption enc;
        // Placeholder key and IV; must match the values configured on the server.
        private byte[] ENC_Key = new byte[24] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24 };
        private byte[] ENC_IV = new byte[8] { 1, 2, 3, 4, 5, 6, 7, 8 };
        
        public DAEncryption()
        {
            enc = new HelperLibrary.Encryption(ENC_Key, ENC_IV);
        }

        public byte[] Encrypt(string plainText)
        {
            return enc.Encrypt(plainText);
        }

        public string Decrypt(byte[] inputInBytes)
        {
            return enc.Decrypt(inputInBytes);
        }
    }
}
