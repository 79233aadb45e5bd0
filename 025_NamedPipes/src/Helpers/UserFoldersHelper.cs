/*
 * Reads and writes text files in an application subfolder of the user's roaming AppData folder.
 * Each write first copies the previous contents to a .bak file, and a read that finds no main file
 * restores it from that .bak. Both methods log I/O errors and rethrow them.
 */
using System;
using System.IO;
using System.Reflection;
using log4net;

namespace CalmeMex.Desktop.Service.Helpers
{
    public static class UserFoldersHelper
    {
		private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	    
        private static string _appFolderPrefix = "CalmeMex";
		/// <summary>
		/// Computed once when the type initialises; the file names passed in are combined beneath
		/// it.
		/// </summary>
		private static string _roamingFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),_appFolderPrefix);

        /// <summary>
        /// Returns null with fileFound false only when neither the file nor its .bak exists;
        /// usedBackup is true when the .bak was copied into place first.
        /// </summary>
        public static string GetRoamingTextFileContent(string fileName, out bool fileFound, out bool usedBackup)
        {
			usedBackup = false;
			fileFound = true;
			var fullFileName = Path.Combine(_roamingFolder, fileName);

			try
            {
                var backedUpFile = fullFileName + ".bak";
				if (!File.Exists(fullFileName))
                {
                    if (File.Exists(backedUpFile))
                    {
						usedBackup = true;
						// The backup is copied, not moved, so the .bak stays and the main file
						// exists for the read below.
						File.Copy(backedUpFile, fullFileName);
                    }
                    else
                    {
						fileFound = false;
                        return null;
                    }
                }

                return File.ReadAllText(fullFileName);
            }
            catch(Exception ex)
            {
				log.Error("Error trying to read from file: " + fullFileName, ex);
                throw;
            }
        }

        public static bool WriteTextToRoamingProfileFile(string fileName, string contents)
        {
            const bool backupFile = true;
            var fullFileName = Path.Combine(_roamingFolder, fileName);

			try
            {
                var backedUpFile = fullFileName + ".bak";
				if (!Directory.Exists(_roamingFolder))
                    Directory.CreateDirectory(_roamingFolder);
                // backupFile is constant true, so any existing file is copied over the .bak before
                // being replaced, which keeps just one previous generation.
                if (backupFile && File.Exists(fullFileName))
                {
                    if (File.Exists(backedUpFile))
                        File.Delete(backedUpFile);
                    File.Copy(fullFileName, backedUpFile, true);
                }

				if(File.Exists(fullFileName))
				{
					File.Delete(fullFileName);
				}

                File.WriteAllText(fullFileName, contents);

                // Encrypt the file
                try
                {
                    // A failure here is only logged at Info; the written file stays and the method
                    // still returns true.
                    File.Encrypt(fullFileName);
                }
                catch(Exception ex)
                {
                    log.Info("Could not encrypt file " + fileName,ex);
                }

                return true;
            }
            catch (Exception ex)
            {
                log.Error("Error trying to write to file: " + fullFileName, ex);
                throw;
            }
        }
    }
}
