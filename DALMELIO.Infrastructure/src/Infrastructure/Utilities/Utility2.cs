/*
 * Small shared helpers. They wrap observable collections and dictionaries as read-only views,
 * delete files while logging failures instead of throwing, and find a free file name by appending
 * a numbered suffix. They also trim input, check file name characters, and turn a dotted string
 * into a Version with two to four components.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections;
using System.IO;
using DALMELIO.Core;
using DALMELIO.Core.Utilities;

namespace DALMELIO.Infrastructure.Utilities
{
    public static class Utility2
    {
        /// <summary>
        /// Wraps the collection rather than copying it, so later changes to it show through the
        /// view and still raise change notifications.
        /// </summary>
        public static ReadOnlyObservableCollection<T> AsReadOnly<T>(this ObservableCollection<T> collection)
        {
            return new ReadOnlyObservableCollection<T>(collection);
        }

        /// <summary>
        /// Wraps rather than copies, so later changes to source appear through the view.
        /// </summary>
        public static ReadOnlyDictionary<TKey, TValue> AsReadOnly<TKey, TValue>(this IDictionary<TKey, TValue> source)
        {
            return new ReadOnlyDictionary<TKey, TValue>(source);
        }

        /// <summary>
        /// Clears attributes such as ReadOnly before deleting. A missing file is a no-op, and any
        /// exception is logged and swallowed, so callers never see one.
        /// </summary>
        public static void DeleteFileWithExceptionLog(string filePath)
        {
            try
            {
                if (VPFile.Exists(filePath))
                {
                    VPFile.SetAttributes(filePath, FileAttributes.Normal);
                    VPFile.Delete(filePath);
                }
            }
            catch (Exception expname)
            {
                Logger.WriteLineError("{0}", expname.ToString());
            }
        }

        /// <summary>
        /// Genarate an unique file path.
        /// </summary>
        /// <param name="directory">the directory of out file put.</param>
        /// <param name="initialName">the initial name of the out file, which can has the file extension seperated by '.'.</param>
        /// <param name="suffixPattern">the pattern use to append with file base name when duplicated with existed file name.</param>
        /// <returns>an unique file path</returns>
        public static string GenerateUniqueFilePath(string directory, string initialName,
            string suffixPattern = "({0})")
        {
            Validator.CheckArgumentStringNotNullOrEmpty(directory, "directory");
            Validator.CheckArgumentStringNotNullOrEmpty(initialName, "initialName");
            Validator.CheckArgumentStringNotNullOrEmpty(suffixPattern, "suffixPattern");

            // Creates the directory if needed, so the returned path's folder exists.
            VPDirectory.CreateDirectory(directory);
            string baseName = Path.GetFileNameWithoutExtension(initialName);
            string ext = Path.GetExtension(initialName);
            string path = Path.Combine(directory, initialName);
            // Tries initialName first, then baseName plus suffixPattern formatted with 0, 1, 2 and
            // so on. For example, with report.txt and report(0).txt present, the result is
            // report(1).txt.
            int i = 0;
            while (VPFile.Exists(path))
            {
                // Only suffixPattern is formatted, so any braces in the base name are kept as they
                // are.
                path = Path.Combine(directory, baseName + string.Format(suffixPattern, i++) + ext);
            }

            return path;
        }

        /// <summary>
        /// Trim UI input and filter undefined input.
        /// </summary>
        /// <param name="input">the input.</param>
        /// <returns>an UI input without white spaces around.</returns>
        public static string TrimInput(string input)
        {
            // Null becomes an empty string, so the result is never null.
            if (input == null)
            {
                return string.Empty;
            }
            return input.Trim();
        }

        /// <summary>
        /// Splits on dots, dropping empty pieces, turns unparsable pieces into 0, and keeps at
        /// least as many components as were given. Example: '1..2.x' gives [1,2,0], raises
        /// minLength 2 to 3, and yields 1.2.0. Null with minLength 3 yields 0.0.0.
        /// </summary>
        public static Version ParseVersion(string version, int minLength)
        {
            List<int> components = new List<int>(4);
            if (!string.IsNullOrEmpty(version))
            {
                string[] valuePieces = version.Split(new char[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string valuePiece in valuePieces)
                {
                    if (!int.TryParse(valuePiece, out int x))
                    {
                        x = 0;
                    }
                    components.Add(x);
                }

                minLength = Math.Max(components.Count, minLength);
            }

            return CreateVersion(components, minLength);
        }

        /// <summary>
        /// Verifies file/directory name is valid for the OS it is running
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public static bool IsFileNameValid(string fileName)
        {
            // Only characters are checked, so an empty name returns true; reserved device names
            // and length limits are not considered.
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            foreach (char c in fileName)
            {
                if (Array.Exists(invalidFileNameChars, invalidChar => invalidChar == c))
                {
                    return false;
                }
            }
            return true;
        }

        private static Version CreateVersion(List<int> components, int versionLength)
        {
            // Clamps the length to 2–4, the component counts Version's constructors accept. Extra
            // components are dropped and missing ones become 0, so '1.2.3.4.5' gives 1.2.3.4.
            versionLength = Math.Min(4, Math.Max(2, versionLength));
            int[] versionComponents = new int[versionLength];

            components = components ?? new List<int>();

            for (int i = 0; i < versionLength; i++)
            {
                int x = 0;
                if (i < components.Count)
                {
                    // Negative parsed values become 0, because Version rejects negative
                    // components.
                    x = Math.Max(0, components[i]);
                }

                versionComponents[i] = x;
            }

            Version version;
            switch (versionLength)
            {
                case 2:
                    version = new Version(versionComponents[0], versionComponents[1]);
                    break;

                case 3:
                    version = new Version(versionComponents[0], versionComponents[1], versionComponents[2]);
                    break;

                case 4:
                    version = new Version(versionComponents[0], versionComponents[1], versionComponents[2],
                        versionComponents[3]);
                    break;

                default:
                    version = new Version();
                    break;
            }

            return version;
        }
    }
}
