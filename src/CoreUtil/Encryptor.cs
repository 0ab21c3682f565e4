/*
 * Turns strings into Base64 ciphertext and back, using whichever SymmetricAlgorithm is passed as
 * the type argument. The key comes from the seed given at construction.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace RenmeRa.CoreUtil
{
    public class Encryptor
    {
        readonly string _seed = "";

        public Encryptor(string seed)
        {
            this._seed = seed;
        }

        public string Encrypt<TSymmetricAlgorithm>(string input)
                where TSymmetricAlgorithm : SymmetricAlgorithm, new()
        {
            var inputBytes = Encoding.UTF8.GetBytes(this._seed);

            using (var algo = new TSymmetricAlgorithm())
            {
                // The seed's UTF-8 bytes serve as both key and IV, so their length must suit both.
                // For Aes, a 16-character ASCII seed gives 16 bytes, which fits, while a 10-byte
                // seed makes this call throw.
                var enc = algo.CreateEncryptor(inputBytes, inputBytes);
                var clearBytes = Encoding.UTF8.GetBytes(input);
                var encrypteBytes = enc.TransformFinalBlock(clearBytes, 0, clearBytes.Length);

                return Convert.ToBase64String(encrypteBytes);
            }
        }

        public string Decrypt<TSymmetricAlgorithm>(string input)
            where TSymmetricAlgorithm : SymmetricAlgorithm, new()
        {
            var inputBytes = Encoding.UTF8.GetBytes(this._seed);
            using (var algo = new TSymmetricAlgorithm())
            {
                // Decryption needs the same seed and algorithm type that Encrypt used. With a
                // different seed, TransformFinalBlock can throw.
                var enc = algo.CreateDecryptor(inputBytes, inputBytes);
                var encryptedByte = Convert.FromBase64String(input);
                var clearBytes = enc.TransformFinalBlock(encryptedByte, 0, encryptedByte.Length);

                return Encoding.UTF8.GetString(clearBytes);
            }
        }
    }
}
