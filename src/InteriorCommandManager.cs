/*
 * Persists pending interior commands across sessions. Backup serializes the list with
 * BinaryFormatter, encrypts it with Rijndael (128-bit block, CBC, PKCS7), and stores it as Base64
 * in PlayerPrefs together with the last command's id. Restore reverses this only when the caller's
 * last id differs from the stored one, and returns null on a match, on missing data or on any
 * failure. Cleanup empties the shared command queue and both prefs. Errors are logged, not thrown.
 */
using UnityEngine;

using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

using Sisters;
using DataModelImplements;

public class InteriorCommandManager
{
  static InteriorCommandManager instance;
  BinaryFormatter formatter = new BinaryFormatter();

  public static InteriorCommandManager Instance
  {
    get
    {
      // Created lazily on the first Instance read, without a lock.
      if(instance == null)
      {
        instance = new InteriorCommandManager();
      }
      
      return instance;
    }
  }

  public void Backup(IList<InteriorCommand> commands)
  {
    // A null or empty list returns early and leaves any earlier backup stored.
    if(commands == null || commands.Count == 0)
    {
      return;
    }
    
    byte[] buff = null;
    
    using(MemoryStream ms = new MemoryStream())
    {
      try
      {
        formatter.Serialize(ms, commands);
        buff = ms.GetBuffer();
      }
      catch(System.Exception e)
      {
        Debug.LogError(string.Format("{0}"+" failed to serialize commands. {1}", "[Interior][Backup]".Blue(), e.StackTrace));
        return;
      }
    }

    string encryptedCommands = string.Empty;
    try
    {
      encryptedCommands = EncryptCommands(buff, APIConfig.interiorCommandKey);
    }
    catch(System.Exception e)
    {
      Debug.LogError(string.Format("{0}"+" failed to encrypt commands. {1}", "[Interior][Backup]".Blue(), e.StackTrace));
      return;
    }
    
    // Records the final element's command_id, which Restore compares against the caller's id.
    long lastId = commands[commands.Count-1].command_id;
    PlayerPrefs.SetString(PrefKey.INTERIOR_COMMAND_QUEUE, encryptedCommands);
    PlayerPrefs.SetString(PrefKey.INTERIOR_COMMAND_LAST_ID, lastId.ToString() );
    PlayerPrefs.Save();
  }
  
  public List<InteriorCommand> Restore(long lastId)
  {
    long savedId = long.MinValue;
    // TryParse sets savedId to 0 when the key is missing or unparsable, overwriting the MinValue
    // start, so a caller passing 0 then gets null.
    long.TryParse( PlayerPrefs.GetString(PrefKey.INTERIOR_COMMAND_LAST_ID), out savedId);
    
    if (lastId == savedId)
    {
      return null;
    }
    
    string encryptedCommands = PlayerPrefs.GetString(PrefKey.INTERIOR_COMMAND_QUEUE);
    if(string.IsNullOrEmpty(encryptedCommands))
    {
      return null;
    }

    byte[] buff = null;
    try
    {
      buff = DecryptCommands(encryptedCommands, APIConfig.interiorCommandKey);
    }
    catch(System.Exception e)
    {
      Debug.LogError(string.Format("{0}"+" failed to descrypt commands. {1}", "[Interior][Backup]".Blue(), e.StackTrace));
      return null;
    }

    List<InteriorCommand> commands = null;
    using(MemoryStream ms = new MemoryStream(buff))
    {
      try
      {
        // The as cast yields null if the stored object is not a List<InteriorCommand>.
        commands = formatter.Deserialize(ms) as List<InteriorCommand>;
      }
      catch(System.Exception e)
      {
        Debug.LogError(string.Format("{0}"+" failed to deserialize commands. {1}", "[Interior][Restore]".Blue(), e.StackTrace));
        return null;
      }
    }

    return commands;
  }

  public void Cleanup()
  {
    if(G.commandQueue != null) 
    {
      G.commandQueue.Clear();
    }
    PlayerPrefs.DeleteKey(PrefKey.INTERIOR_COMMAND_QUEUE);
    PlayerPrefs.DeleteKey(PrefKey.INTERIOR_COMMAND_LAST_ID);
    PlayerPrefs.Save();
  }
  
  private static string EncryptCommands(byte[] toEncrypt, string prmKey)
  {
    using (RijndaelManaged rDel = new RijndaelManaged())
    {
      rDel.Padding = PaddingMode.PKCS7;
      rDel.Mode = CipherMode.CBC;
      rDel.BlockSize = 128;
      rDel.KeySize = 256;
      
      // The key is the UTF-8 bytes of the string and must be 16, 24 or 32 bytes long; the IV is
      // the first 16 characters, so they must encode to exactly 16 bytes.
      byte[] key = System.Text.Encoding.UTF8.GetBytes(prmKey);
      byte[] iv = System.Text.Encoding.UTF8.GetBytes(prmKey.Substring(0, 16));
      
      ICryptoTransform cTransform = rDel.CreateEncryptor( key, iv );
      MemoryStream encoded = new MemoryStream();
      CryptoStream cStream = new CryptoStream(encoded, cTransform, CryptoStreamMode.Write);
      
      cStream.Write(toEncrypt, 0, toEncrypt.Length);
      cStream.FlushFinalBlock();

      byte[] ret = encoded.ToArray();
      
      // Base64 turns the ciphertext into text that PlayerPrefs.SetString can store.
      return System.Convert.ToBase64String(ret);
    }
  }
  
  private static byte[] DecryptCommands(string encryptedCommands, string prmKey)
  {
    using (RijndaelManaged rDel = new RijndaelManaged())
    {
      // Must match the encryption settings and key exactly, or reading the final block fails the
      // padding check.
      rDel.Padding = PaddingMode.PKCS7;
      rDel.Mode = CipherMode.CBC;
      rDel.BlockSize = 128;
      rDel.KeySize = 256;
      
      byte[] key = System.Text.Encoding.UTF8.GetBytes(prmKey);
      byte[] iv = System.Text.Encoding.UTF8.GetBytes(prmKey.Substring(0, 16));
      
      ICryptoTransform cTransform = rDel.CreateDecryptor( key, iv );

      byte[] toDecrypt = System.Convert.FromBase64String(encryptedCommands);
      byte[] decrypted = new byte[toDecrypt.Length];

      MemoryStream encoded = new MemoryStream(toDecrypt);
      CryptoStream cStream = new CryptoStream(encoded, cTransform, CryptoStreamMode.Read);

      cStream.Read(decrypted, 0, decrypted.Length);
      return decrypted;
    }
  }
}
