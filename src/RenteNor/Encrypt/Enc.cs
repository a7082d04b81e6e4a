/*
 * Encrypts strings to Base64 and back with Rijndael, using a key derived from the password and
 * salt given to the constructor. Each encryption draws a fresh IV and prepends it to the cipher
 * text, and decryption reads it back from the first block-size bytes, so only the key has to match
 * on both sides.
 */
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace RenteNor.Encrypt
{

    public class Enc
    {
        RijndaelManaged rijndael;
         string pass = "PASSWORD_PLACEHOLDER";
         string salt = "SALT_PLACEHOLDER";
        /// <summary>
        /// The arguments replace the field initializers before key derivation, so only the passed
        /// password and salt shape the key.
        /// </summary>
        public Enc(string pass, string salt)
        {
            this.pass = pass;
            this.salt = salt;
            rijndael = new RijndaelManaged();
            byte[] key, iv;
            GenerateKeyFromPassword(rijndael.KeySize, out key, rijndael.BlockSize, out iv);
            rijndael.Key = key;
            rijndael.IV = iv;
        }

        public string EncryptString(string sourceString, string salt = null)
        {
            byte[] sourceBytes = Encoding.UTF8.GetBytes(sourceString);
            // a fresh IV for every string, sent before the cipher text
            rijndael.GenerateIV();
            ICryptoTransform cTransform = rijndael.CreateEncryptor();
            byte[] resultBytes = cTransform.TransformFinalBlock(sourceBytes, 0, sourceBytes.Length);
            cTransform.Dispose();
            // The output is Base64 of the IV followed by the cipher text: with the default 128-bit
            // block, 5 UTF-8 bytes pad to 16, giving 32 bytes and 44 Base64 characters.
            return System.Convert.ToBase64String(rijndael.IV.Concat(resultBytes).ToArray());
        }

        public string DecryptString(string sourceString)
        {
            byte[] source = System.Convert.FromBase64String(sourceString);
            // BlockSize is in bits, so 128 means a 16-byte IV prefix; only the bytes after it are
            // decrypted.
            int ivLength = rijndael.BlockSize / 8;
            ICryptoTransform cTransform = rijndael.CreateDecryptor(rijndael.Key, source.Take(ivLength).ToArray());
            byte[] resultBytes = cTransform.TransformFinalBlock(source, ivLength, source.Length - ivLength);
            cTransform.Dispose();
            return Encoding.UTF8.GetString(resultBytes);
        }

        /// generate a key from a given passowrd and salt
        private void GenerateKeyFromPassword(int keySize, out byte[] key, int blockSize, out byte[] iv)
        {
            // specify the hashing algorithm
            byte[] _salt = Encoding.UTF8.GetBytes(salt);
            // PBKDF2 with 1000 iterations; the key bytes are drawn first and the IV bytes next
            // from the same stream, so both depend on the password and salt.
            var algorithm = new Rfc2898DeriveBytes(pass, _salt);
            algorithm.IterationCount = 1000;
            // generate the key and initialization vector
            key = algorithm.GetBytes(keySize / 8);
            iv = algorithm.GetBytes(blockSize / 8);
        }
    }
}
