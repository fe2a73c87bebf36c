using System;
using System.IO;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// Runs one AES encrypt/decrypt round trip in Awake and logs the results. Any exception is caught
/// and logged there.
/// </summary>
public class CryptoService : UnityEngine.MonoBehaviour
{
    public CryptoService()
    {
    }

    private void Awake()
    {
        
        try
        {
            string original = "Here is some data to encrypt!";
     
            using (var aes = System.Security.Cryptography.Aes.Create())
            {
                aes.Key = System.Text.Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_0000000000000000");
                aes.IV = System.Text.Encoding.ASCII.GetBytes("IV_PLACEHOLDER00");
                              
                // Encrypt the string to an array of bytes.
                byte[] encrypted = EncryptStringToBytes_Aes(original, aes.Key, aes.IV);
 
                // Decrypt the bytes to a string.
                string roundtrip = DecryptStringFromBytes_Aes(encrypted, aes.Key, aes.IV);
 
                //Display the original data and the decrypted data.
                UnityEngine.Debug.Log("Original:   " + original);
                UnityEngine.Debug.Log("Encrypted:  " + System.Text.Encoding.UTF8.GetString(encrypted));
                UnityEngine.Debug.Log("Round Trip: " + roundtrip);
            }
    
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Error: {0}" + e.Message);
        }

        
    }

    private void Start()
    {
        
    }


    private void Update()
    {
        
    }

    /// <summary>
    /// A null or empty argument, including an empty string, throws ArgumentNullException. The Key
    /// and IV setters throw unless the lengths are valid for AES: a 16, 24 or 32 byte key and a 16
    /// byte IV.
    /// </summary>
    static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
    {
        // Check arguments.
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("IV");
        byte[] encrypted;

        // Create an Aes object with the specified key and IV. 
        using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create an encryptor to perform the stream transform.
            System.Security.Cryptography.ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

            // Create the streams used for encryption. 
            using (MemoryStream msEncrypt = new MemoryStream())
            {
                using (System.Security.Cryptography.CryptoStream csEncrypt = new System.Security.Cryptography.CryptoStream(msEncrypt, encryptor, System.Security.Cryptography.CryptoStreamMode.Write))
                {
                    // Disposing the writer also closes the CryptoStream, which writes the final
                    // padded block. ToArray must come after this block ends, or the output is
                    // missing its last block.
                    using (System.IO.StreamWriter swEncrypt = new System.IO.StreamWriter(csEncrypt, System.Text.Encoding.UTF8))
                    {

                        //Write all data to the stream.
                        swEncrypt.Write(plainText);
                    }
                    // MemoryStream.ToArray still works after the stream is closed.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }


        // Return the encrypted bytes from the memory stream. 
        return encrypted;

    }

    /// <summary>
    /// Key, IV and encoding must match the encrypt side. A mismatch or altered input usually fails
    /// at the padding check and throws.
    /// </summary>
    static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
    {
        // Check arguments.
        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (Key == null || Key.Length <= 0)
            throw new ArgumentNullException("Key");
        if (IV == null || IV.Length <= 0)
            throw new ArgumentNullException("IV");

        // Declare the string used to hold the decrypted text. 
        string plaintext = null;

        // Create an Aes object with the specified key and IV. 
        using (System.Security.Cryptography.Aes aesAlg = System.Security.Cryptography.Aes.Create())
        {
            aesAlg.Key = Key;
            aesAlg.IV = IV;

            // Create a decrytor to perform the stream transform.
            System.Security.Cryptography.ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

            // Create the streams used for decryption. 
            using (MemoryStream msDecrypt = new MemoryStream(cipherText))
            {
                using (System.Security.Cryptography.CryptoStream csDecrypt = new System.Security.Cryptography.CryptoStream(msDecrypt, decryptor, System.Security.Cryptography.CryptoStreamMode.Read))
                {
                    // Encoding is fixed to UTF-8 to match the writer. Byte-order-mark detection is
                    // off, so no other encoding is picked.
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt, System.Text.Encoding.UTF8, false))
                    {
                        // Read the decrypted bytes from the decrypting stream
                        // and place them in a string.
                        plaintext = srDecrypt.ReadToEnd();
                    }
                }
            }

        }

        return plaintext;

    }

}
