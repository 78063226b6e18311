/*
 * Protects the executable's appSettings section with the DPAPI provider and saves it to disk on
 * first use, then reopens the file, unprotects the section in memory and caches its key/value
 * pairs in m_keyValueCollection. GetSettingValue reads only from that shared cache. It returns
 * null when the cache is empty or when any step throws. The decrypt overloads differ only in which
 * executable's config they open, and each one replaces the cache. Only encryption calls Save, so
 * the file on disk stays protected.
 */
using System;
using System.Configuration;
using System.Windows.Forms;
using log4net;

namespace ExportModule.Classes
{
    public static class Settings
    {
        public static System.Configuration.KeyValueConfigurationCollection m_keyValueCollection =null;
        /// <summary>
        /// Runs once, before any member is used. Encryption comes first so the saved file is
        /// protected; decryption then fills the cache with plain values. If decryption fails, the
        /// cache keeps the empty collection created above.
        /// </summary>
        static Settings()
        {
            m_keyValueCollection = new System.Configuration.KeyValueConfigurationCollection();
            // DPAPI protection exists on Windows only; elsewhere saving it empties the config file
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                encryptConfigSection("appSettings");
            decryptConfigSection("appSettings");
        }
        public static string GetSettingValue(string keyName)
        {
            string KeyValue = null;
            Configuration configuration = null;
            ConfigurationSection configurationSection = null;
            try
            {
                configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                configurationSection = configuration.GetSection("appSettings");
                // An empty cache means loading failed or appSettings holds no keys, so null is
                // returned.
                if (m_keyValueCollection.Count != 0)
                {
                    if (configurationSection.SectionInformation.IsProtected)
                        configurationSection.SectionInformation.UnprotectSection();

                    // For a key that isn't in the collection, the indexer yields null and reading
                    // Value throws. The empty catch turns that into a null result.
                    KeyValue = m_keyValueCollection[keyName].Value;
                }
            }
            catch (Exception )
            {
            }
            return KeyValue;
        }

        public static bool encryptConfigSection(string p_strSectName) // Encryption function
        {
            Configuration configuration = null;
            try
            {
                configuration = System.Configuration.ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                ConfigurationSection configSection = configuration.GetSection(p_strSectName);
                // If the section is already protected, nothing is saved and the method still
                // returns true.
                if (configSection.SectionInformation.IsProtected == false)
                {
                    configSection.SectionInformation.ProtectSection("DataProtectionConfigurationProvider");
                    // ForceSave makes Save write the section even when nothing else in the
                    // configuration changed.
                    configSection.SectionInformation.ForceSave = true;

                    configuration.Save();
                }
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }

        public static bool decryptConfigSection(string p_strSectName) // Decryption function
        {
            Configuration configuration = null;
            try
            {
                configuration = ConfigurationManager.OpenExeConfiguration(Application.ExecutablePath);
                System.Configuration.ConfigurationSection configOptionsSection = configuration.GetSection(p_strSectName);
                if (configOptionsSection.SectionInformation.IsProtected)
                    configOptionsSection.SectionInformation.UnprotectSection();
                // Caches this Configuration's live collection and overwrites any earlier cache;
                // the unprotected values exist only in memory.
                m_keyValueCollection = configuration.AppSettings.Settings;
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same steps, but reads the config of the given executable path into the same shared
        /// cache.
        /// </summary>
        public static bool decryptConfigSection(string p_strSectName, string p_strExecutablePath) // Decryption function
        {
            Configuration configuration = null;
            try
            {
                configuration = ConfigurationManager.OpenExeConfiguration(p_strExecutablePath);
                System.Configuration.ConfigurationSection configOptionsSection = configuration.GetSection(p_strSectName);
                if (configOptionsSection.SectionInformation.IsProtected)
                    configOptionsSection.SectionInformation.UnprotectSection();
                m_keyValueCollection = configuration.AppSettings.Settings;
            }
            catch (Exception )
            {
                return false;
            }
            return true;
        }
    }
}
