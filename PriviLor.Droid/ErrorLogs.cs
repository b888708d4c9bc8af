/*
 * Exposes the crash log that MainActivity.LogUnhandledException writes to Fatal.log in the
 * personal folder, and registers itself as the Xamarin.Forms dependency for IErrorLogs. GetError
 * returns the file's whole text and ResetErrorLog empties it.
 */
using System;
using System.IO;
using PriviLor.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(PriviLor.Droid.ErrorLogs))]

namespace PriviLor.Droid
{
    class ErrorLogs : IErrorLogs
    {
        public string GetError
        {
            get
            {
                string errorFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Fatal.log");

                if (!File.Exists(errorFilePath))
                {
                    // A missing file gives an empty string, so callers cannot tell "never crashed"
                    // from "log was cleared".
                    return "";
                }

                return File.ReadAllText(errorFilePath);
            }
        }

        public void ResetErrorLog()
        {
            string errorFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Fatal.log");

            if (File.Exists(errorFilePath))
            {
                // The file is emptied rather than deleted, so later reads go through ReadAllText
                // and still return "".
                File.WriteAllText(errorFilePath, "");
            }
        }
    }
}
