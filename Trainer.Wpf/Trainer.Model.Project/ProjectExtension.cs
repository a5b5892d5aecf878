/*
 * License data stored inside the project: an Id code, extra source strings, the app version and a
 * lifetime value. The version is stamped on every save and compared with the running app's version
 * by IsVersionCompatibility. GetCode builds an uppercase MD5 hex string from selected project
 * fields and Sources. ModelProject compares that string with Id to verify the license.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;

namespace Trainer.Model.Project
{
    [Serializable]
    public sealed class ProjectExtension
    {
        public string Id { get; set; }
        public List<string> Sources { get; set; }
        public string Version { get; set; }
        public int Lifetime { get; set; }

        public ProjectExtension()
        {
            Id = string.Empty;
            Sources = new List<string>();
            // A new extension starts out stamped with the running assembly's version and an empty
            // Id, so it fails verification until an Id is assigned.
            Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            Lifetime = 0;
        }

        public bool IsVersionCompatibility(bool showMessageBox = true)
        {
            if (string.IsNullOrEmpty(Version) || !Version.Equals(ModelProject.AppVersion))
            {
                if (showMessageBox)
                {
                    MessageBox.Show(
                        $"Версия загруженного проекта {Version} несовместима с версией эмулятора {ModelProject.AppVersion}.{Environment.NewLine}Возможны сбои в работе эмулятора.",
                        "Предупреждение",
                        MessageBoxButton.OK,
                        MessageBoxImage.Warning);
                }

                return false;
            }

            return true;
        }

        public void VersionUpdate()
        {
            Version = ModelProject.AppVersion;
        }

        public string GetCode(ModelProject project)
        {

            // The code covers the project name, the grid size and the form names of screens that
            // have a name and fall inside the grid. With a 5 by 5 grid, a screen at Row 5 is left
            // out. Non-empty Sources are added next.
            var licenseFields = new List<string> { project.Name, project.TopScreensRows.ToString(), project.TopScreensColumns.ToString() };
            licenseFields.AddRange(
                project.TopScreens.Where(screen => !string.IsNullOrEmpty(screen.FormName) && 
                        screen.Row < project.TopScreensRows && 
                        screen.Column < project.TopScreensColumns)
                    .Select(screen => screen.FormName));
            licenseFields.AddRange(Sources.Where(source => !string.IsNullOrEmpty(source)));
            return GetCode(licenseFields);
        }

        public static string GetCode(IEnumerable<string> licenseFields)
        {
            var buffer = new List<byte>();
            // Sorting makes the hash independent of the order of screens and sources. Empty or
            // null fields are skipped, while duplicates are kept and hashed each time.
            foreach (var field in licenseFields.Order())
            {
                if (string.IsNullOrEmpty(field))
                {
                    continue;
                }

                buffer.AddString(field);
            }

            // MD5 gives 16 bytes, which ToHex(false) turns into 32 uppercase hex characters.
            using (var md5 = MD5.Create())
            {
                return md5.ComputeHash(buffer.ToArray()).ToHex(false);
            }
        }
    }
}
