/*
 * Holds the settings read from a four-line config.bin in the working directory, together with the
 * machine-derived key that decides activation. loadConfig must run first: it creates the file if
 * absent, reads lines by position, fills defaults, and sets activated when the stored key equals
 * an MD5 of the first active adapter's address. Each setter rewrites all four lines from the
 * in-memory fields, so any value that was never loaded is written back as empty. It also offers
 * hashing helpers and a reused speech synthesizer.
 */
using System;
using System.IO;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Speech.Synthesis;
using System.Text;

namespace AutoKey
{
    public class GlobalClass
    {
        public String activeFilePath = "";
        public String activeloopCount = "";
        public String localEncryptKey = "";
        /// <summary>
        /// Stays null when the file has fewer than three lines; string concatenation in the setters
        /// writes it as an empty line.
        /// </summary>
        public String fileEncryptKey;
        public String lastComandList = "";
        public String defaultInterval = "";
        public String macAddress = "";
        public bool activated = false;

        private SpeechSynthesizer synthesizer;


        public void loadConfig()
        {
            if (!File.Exists("config.bin"))
            {
                File.WriteAllText("config.bin", "");
            }

            String line;
            int i = 0;
            // The key follows whichever adapter GetMacAddress finds first, so a change in the
            // adapters can change the key and drop activation.
            localEncryptKey = MD5Hash(GetMacAddress() + "dalretec");
            macAddress = GetMacAddress();


            using (StreamReader sr = new StreamReader("config.bin"))
            {
                while ((line = sr.ReadLine()) != null)
                {
                    // Lines past the fourth are counted but ignored. For example, the file
                    // "a\r\n3\r\n\r\n" gives lastComandList "a", activeloopCount "3",
                    // fileEncryptKey "" and leaves defaultInterval empty until the default below
                    // sets it to "400".
                    switch (i)
                    {
                        case 0:
                            lastComandList = line;
                            break;
                        case 1:
                            activeloopCount = line;
                            break;

                        case 2:
                            fileEncryptKey = line;
                            break;

                        case 3:
                            defaultInterval = line;
                            break;
                    }

                    i++;
                }



                // These defaults are applied only in memory; the file is not rewritten until a
                // setter runs.
                if (this.defaultInterval == "")
                {
                    this.defaultInterval = "400";
                }

                if (this.activeloopCount == "")
                {
                    this.activeloopCount = "1";
                }
            }

            if (localEncryptKey == fileEncryptKey)
            {
                activated = true;
            }
        }

        public void setActiveFilePath(String path, String loopCount)
        {
            lastComandList = path;
            activeloopCount = loopCount;
            File.WriteAllText("config.bin", path + "\r\n" + loopCount + "\r\n" + fileEncryptKey + "\r\n" + defaultInterval + "\r\n");
        }

        public void setfileEncryptKey(String key)
        {
            File.WriteAllText("config.bin", lastComandList + "\r\n" + activeloopCount + "\r\n" + key + "\r\n" + defaultInterval + "\r\n");
        }
         public void setDefaultInterval(String interval)
        {
            defaultInterval = interval;
            File.WriteAllText("config.bin", lastComandList + "\r\n" + activeloopCount + "\r\n" + fileEncryptKey + "\r\n" + interval + "\r\n");
        }

        public string sha256_hash(string value)
        {
            using (SHA256 hash = SHA256.Create())
            {
                return Convert.ToBase64String(hash.ComputeHash(Encoding.Unicode.GetBytes(value.ToCharArray())));
            }
        }

        private string GetMacAddress()
        {
            String macAddresses = String.Empty;

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.OperationalStatus == OperationalStatus.Up)
                {
                    // Only the first interface reported as up is used, and ToString yields hex
                    // digits with no separators; with none up the result is empty.
                    macAddresses += nic.GetPhysicalAddress().ToString();
                    break;
                }
            }

            return macAddresses;
        }

        public String MD5Hash(String s)
        {
            // ASCII encoding replaces each non-ASCII character with '?' before hashing.
            byte[] asciiBytes = ASCIIEncoding.ASCII.GetBytes(s);
            byte[] hashedBytes = MD5CryptoServiceProvider.Create().ComputeHash(asciiBytes);
            string hashedString = BitConverter.ToString(hashedBytes)
                                              .Replace("-", "")
                                              .ToLower();

            return hashedString;
        }

        public void speak(String text)
        {
            // Created on first use and kept; SpeakAsync queues text on that one synthesizer, so
            // successive calls play in turn.
            if (synthesizer == null) synthesizer = new SpeechSynthesizer();

            synthesizer.Volume = 100;
            synthesizer.Rate = -2;
            synthesizer.SpeakAsync(text);

        }


    }
}
