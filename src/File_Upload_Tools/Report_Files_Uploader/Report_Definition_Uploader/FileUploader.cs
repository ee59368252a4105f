using Oracle.ManagedDataAccess.Client;
using ReportFileUploader;
using Microsoft.Win32;
using System.Runtime.CompilerServices;

namespace ReportFileUploader
{
    internal class Program
    {
        #region Properties
        public static string user;
        public static string pwd;
        public static string db;
        #endregion
    }
}
