/*
 * Symmetric string encryption with the RC4 stream cipher: Encrypt turns UTF-8 text into Base64
 * ciphertext, and Decrypt reverses it with the same key. Both XOR the bytes in place with a
 * keystream derived from the key. Each call builds a fresh Rc4Key, so every message starts from
 * the beginning of the keystream.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Cal2.Util
{
    public class RC4
    {
        private const int BUFFER_SIZE = 4096;

        public RC4()
        {

        }

        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Encrypt(string source, string key)
        {
            byte[] s = Encoding.UTF8.GetBytes(source);
            byte[] k = Encoding.UTF8.GetBytes(key);
            RC4_Entry(s, s.Length, k);
            string result = Convert.ToBase64String(s);
            return result;
        }

        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="source"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public string Decrypt(string source, string key)
        {
            // Input that is not valid Base64 throws FormatException before any decryption.
            byte[] s = Convert.FromBase64String(source);
            byte[] k = Encoding.UTF8.GetBytes(key);
            RC4_Entry(s, s.Length, k);
            string result = Encoding.UTF8.GetString(s);
            return result;
        }

        private void RC4_Entry(byte[] Source, int SourceLength, byte[] seed)
        {
            Rc4Key rc4Key = new Rc4Key();
            //	prepare the key.
            prepare_key(seed, seed.Length, rc4Key);
            //	calculate the value.
            rc4_calculate(Source, SourceLength, rc4Key);
        }

        /// <summary>
        /// Starts the state as the identity permutation 0..255. It then swaps each entry with one
        /// chosen by a running sum of state and key bytes, cycling through the key.
        /// </summary>
        private void prepare_key(byte[] key_data_ptr, int key_data_len, Rc4Key key)
        {
            int t, u;
            byte[] state = key.state;
            for (int i = 0; i < 256; i++)
                state[i] = (byte)i;
            key.x = 0;
            key.y = 0;
            int index1 = 0;
            u = 0;
            for (int i = 0; i < 256; i++)
            {
                // Addition binds tighter than &, so this is (key byte + state[i] + u) mod 256;
                // e.g. 200 + 100 + 0 gives 44.
                u = key_data_ptr[index1] + state[i] + u & 0xff;//mod 256
                byte temp = state[i];
                state[i] = state[u];
                state[u] = temp;
                index1 = (index1 + 1) % key_data_len;
            }
        }

        private void rc4_calculate(byte[] buffer_ptr, int buffer_len, Rc4Key key)
        {
            int x, z, k;
            x = key.x;
            z = key.y;
            byte[] state = key.state;
            int j;
            for (j = 0; j < buffer_len; j++)
            {
                // x steps through the state and z accumulates. After the swap, the sum of the two
                // swapped entries picks the keystream byte that is XORed into the buffer.
                x = x + 1 & 0xff;
                z = state[x] + z & 0xff;
                byte temp = state[x];
                state[x] = state[z];
                state[z] = temp;
                k = state[x] + state[z] & 0xff;
                buffer_ptr[j] ^= state[k];
            }
            // Storing the indices back would let a further call continue the stream, but RC4_Entry
            // uses each key for a single call only.
            key.x = (byte)x;
            key.y = (byte)z;
        }
    }

    /// <summary>
    /// Cipher state: x and y are the two running indices, and state is the 256-byte permutation
    /// filled by prepare_key.
    /// </summary>
    public class Rc4Key
    {
        public byte x;	//! internal state variables
        public byte y;
        public byte[] state = new byte[256];	//! internal state variables
    }
}
