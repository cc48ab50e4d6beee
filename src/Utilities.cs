/*
 * Produces a salted MD5 digest as a lowercase hex string, choosing one of two static salts by a
 * number.
 */
using System.Security.Cryptography;
using System.Text;
public class Utilities {

    public static string randomString1 = "YOUR_SALT_1";
    public static string randomString2 = "YOUR_SALT_2";

    public static string Md5Sum(string strToEncrypt, int randomStringNum)
    {
        string randomString = randomString1;

        // Any nonzero number selects the second salt, and only 0 picks the first.
        if (randomStringNum != 0)
            randomString = randomString2;
        // Step 1 : Concatenation of args
        strToEncrypt = strToEncrypt + randomString;
        //Step 2: Md5 Hash
        UTF8Encoding ue = new UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);
        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);
        // Convert the hash bytes to a string (base 16) 
        string hashString = string.Empty;
        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two hex digits: 10 gives "a", which is padded to "0a". The 16
            // digest bytes give 32 characters, so the final PadLeft adds nothing.
            hashString += System.Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }
        return hashString.PadLeft(32, '0');
    }
}
